/// <summary>
/// Handler signature taking the sender and a ServiceFailedEventArgs.
/// </summary>
public delegate void AdvertisingServiceFailedDelegate(object sender, ServiceFailedEventArgs eventArgs);
