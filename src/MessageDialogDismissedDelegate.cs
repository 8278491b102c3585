/// <summary>
/// Handler signature for a dismissed message dialog, carrying MessageDialogEventArgs.
/// </summary>
public delegate void MessageDialogDismissedDelegate(object sender, MessageDialogEventArgs messageEventArgs);
