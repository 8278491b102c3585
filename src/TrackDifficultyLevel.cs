/// <summary>
/// Track difficulty numbered from 1: Easy is 1, Medium 2 and Hard 3.
/// </summary>
public enum TrackDifficultyLevel
{
	Easy = 1,
	Medium,
	Hard
}
