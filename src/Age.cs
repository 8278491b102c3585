/// <summary>
/// Four values numbered 1 to 4, each one above its AgePanels counterpart.
/// </summary>
public enum Age
{
	Betw13to20 = 1,
	Betw21to30,
	Betw31to40,
	Over40
}
