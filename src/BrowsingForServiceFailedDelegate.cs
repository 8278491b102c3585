/// <summary>
/// Handler signature taking the sender and a ServiceFailedEventArgs.
/// </summary>
public delegate void BrowsingForServiceFailedDelegate(object sender, ServiceFailedEventArgs eventArgs);
