/// <summary>
/// Screen identifiers numbered from 1: MainMenu is 1, NotApplicable is 11 and
/// ConnectedPlayersScreen is 17.
/// </summary>
public enum ScreenItem
{
	MainMenu = 1,
	Settings,
	HelpScreen,
	LeaderBoard,
	VehicleSelection,
	TrackSelection,
	Register,
	Login,
	FastBucks,
	Powerups,
	NotApplicable,
	EditProfile,
	CardInfo,
	MultiplayerNodeTypeSelection,
	ServerSelection,
	ManualServerSelection,
	ConnectedPlayersScreen
}
