/// <summary>
/// Handler signature for a discovered service, carrying ServiceDiscoveredEventArgs.
/// </summary>
public delegate void ServiceDiscoveredDelegate(object sender, ServiceDiscoveredEventArgs eventArgs);
