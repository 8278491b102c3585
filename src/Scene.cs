/// <summary>
/// Scene identifiers numbered from 1, so GameScene is 4 and CountryRoadScene is 5.
/// </summary>
public enum Scene
{
	SplashScene = 1,
	MenuScene,
	TransitionScene,
	GameScene,
	CountryRoadScene
}
