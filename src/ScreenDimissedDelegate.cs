/// <summary>
/// Takes a sender and ScreenNavigationEventArgs, but is a distinct type from
/// ScreenDismissedDelegate.
/// </summary>
public delegate void ScreenDissmissedDelegate(object sender, ScreenNavigationEventArgs eventArgs);
