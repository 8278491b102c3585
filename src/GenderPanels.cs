/// <summary>
/// Two values, Male 0 and Female 1, matching Gender.
/// </summary>
public enum GenderPanels
{
	Male,
	Female
}
