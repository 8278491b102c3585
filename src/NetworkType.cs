/// <summary>
/// Network transports WiFi, Bluetooth and WAN, numbered 0 to 2.
/// </summary>
public enum NetworkType
{
	WiFi,
	Bluetooth,
	WAN
}
