/// <summary>
/// Plain holder with a single public string field, DeviceName.
/// </summary>
public class FLDeviceInfo
{
	public string DeviceName;
}
