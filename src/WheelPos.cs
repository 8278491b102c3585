/// <summary>
/// Wheel positions: SELECT_WHEEL_POSITION is 0, and the four wheels are 1 to 4.
/// </summary>
public enum WheelPos
{
	SELECT_WHEEL_POSITION,
	FRONT_LEFT,
	FRONT_RIGHT,
	REAR_LEFT,
	REAR_RIGHT
}
