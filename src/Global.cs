/// <summary>
/// Holds ButtonState, whose only named values are 0 and 3.
/// </summary>
public static class Global
{
	public enum ButtonState
	{
		Idle = 0,
		Disabled = 3
	}
}
