/// <summary>
/// Four values numbered 0 to 3, each one below its Age counterpart.
/// </summary>
public enum AgePanels
{
	Betw13to20,
	Betw21to30,
	Betw31to40,
	Over40
}
