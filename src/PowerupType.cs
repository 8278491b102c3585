/// <summary>
/// Powerup kinds numbered from 1, from SpeedBoost at 1 to PointBag at 5.
/// </summary>
public enum PowerupType
{
	SpeedBoost = 1,
	StickyWheels,
	SuperStrength,
	PointDoubler,
	PointBag
}
