/// <summary>
/// Vehicle color choices numbered 1 to 3; the default value 0 has no name.
/// </summary>
public enum VehicleColor
{
	FirstColor = 1,
	SecondColor,
	ThirdColor
}
