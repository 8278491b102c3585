/// <summary>
/// Track kinds numbered from 1: FarmersField is 1 and CountryRoad is 2.
/// </summary>
public enum TrackType
{
	FarmersField = 1,
	CountryRoad
}
