/// <summary>
/// Handler signature for a dismissed screen, carrying ScreenNavigationEventArgs.
/// </summary>
public delegate void ScreenDismissedDelegate(object sender, ScreenNavigationEventArgs eventArgs);
