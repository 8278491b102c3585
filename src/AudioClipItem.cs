/// <summary>
/// Nine values, numbered 0 to 8 in the order listed.
/// </summary>
public enum AudioClipItem
{
	MenuMusic,
	ButtonSelection,
	RaceButtonSelection,
	GameMusic,
	CountdownBeepAudio,
	CountDownGO,
	PowerUpGainMusic,
	ObstacleHitAudio,
	WarningMusic
}
