/// <summary>
/// Three values numbered 0 to 2 in the order listed.
/// </summary>
public enum GameLevel
{
	MENU,
	FARMERSFIELD,
	COUNTRYROAD
}
