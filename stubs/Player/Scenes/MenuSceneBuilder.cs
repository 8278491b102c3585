// Stand-in for the MenuScene file: the menu screens, the garage and store, accounts and the multiplayer lobby.
using UnityEngine;

/// <summary>
/// Builds the menu scene's controllers and calls Wire last to fill what stays null. Login,
/// registration and the leaderboard share one WebServicesManager; the message mini view gets its
/// own. Panel managers get UIPanel children indexed from zero, and templates are inactive. Six
/// store items get product identifiers from a fixed prefix plus pack size; the server list and join
/// button invoke ServerSelectionController methods by name.
/// </summary>
public static class MenuSceneBuilder
{
	public static void Build()
	{
		var camera = SceneBuilder.Add<Camera>("Main Camera").gameObject;
		camera.tag = "MainCamera";
		var menuScene = SceneBuilder.Add<MenuSceneController>();
		menuScene.MainCamera = camera;
		menuScene.MainMenuGUI = new GameObject("MainMenuGUI");
		menuScene.MenuBarnAddPlanes = new[] { SceneBuilder.Add<MeshRenderer>("MenuBarnAddPlane").gameObject };
		menuScene.MenuBarnAddPlanes[0].active = false;
		var menu = SceneBuilder.Add<MenuController>();
		menu.MainCamera = camera;
		menu.MainMenuGUI = menuScene.MainMenuGUI;
		SceneBuilder.Add<GameMessageController>();
		var webServices = SceneBuilder.Add<WebServicesManager>();
		SceneBuilder.Add<MessageMiniViewController>().WebServiceManager = SceneBuilder.Add<WebServicesManager>("MessagesWebServicesManager");
		SceneBuilder.Add<MessageController>();
		SceneBuilder.Add<MultiplayerNodeTypeSelectionController>();
		Panels(SceneBuilder.Add<HelpController>().HelpManager = SceneBuilder.Add<UIPanelManager>("HelpManager"), 14);
		Panels(SceneBuilder.Add<SettingsController>().VFXPanelManager = SceneBuilder.Add<UIPanelManager>("VFXPanelManager"), 2);

		var login = SceneBuilder.Add<PlayerLoginController>();
		login.WebServiceManager = webServices;
		var registration = SceneBuilder.Add<PlayerRegistrationController>();
		registration.WebServiceManager = webServices;
		Panels(registration.GenderPanelManager = SceneBuilder.Add<UIPanelManager>("GenderPanelManager"), 2);
		Panels(registration.AgePanelManager = SceneBuilder.Add<UIPanelManager>("AgePanelManager"), 4);
		var leaderBoard = SceneBuilder.Add<LeaderBoardController>();
		leaderBoard.WebServiceManager = webServices;
		leaderBoard.LeaderBoardItemPrefab = Template<LeaderBoardDisplayDataController>("LeaderBoardItem").gameObject;

		var garage = SceneBuilder.Add<VehicleSelectionController>();
		garage.MainCamera = camera;
		garage.Vehicles = new VehicleDisplayData[9];
		garage.VehicleColors = new VehicleColorData[9];
		for (int i = 0; i < 9; i++)
		{
			garage.Vehicles[i] = SceneBuilder.Add<VehicleDisplayData>("Vehicle" + (i + 1));
			garage.VehicleColors[i] = SceneBuilder.Add<VehicleColorData>("VehicleColor" + (i + 1));
			garage.VehicleColors[i].VehicleColorTextures = new[] { new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4) };
		}
		var fastBucks = SceneBuilder.Add<FastBucksController>();
		fastBucks.FastbucksListItemPrefab = Template<FastBucksDisplayDataController>("FastBucksListItem").gameObject;
		fastBucks.FastBuckSceneItems = new GameObject[6];
		fastBucks.BuyButtons = new UIButton[6];
		var packs = new[] { 5000, 15000, 50000, 100000, 250000, 400000 };
		for (int i = 0; i < 6; i++)
		{
			var item = SceneBuilder.Add<FastBucksDisplayDataController>("FastBucksItem" + (i + 1));
			item.ProductIdentifier = "com.dormetecllc.fastlinedormetecandroid.fastbucks." + packs[i];
			fastBucks.FastBuckSceneItems[i] = item.gameObject;
			fastBucks.BuyButtons[i] = item.BuyButton = SceneBuilder.Child(item.gameObject, "BuyButton").AddComponent<UIButton>();
		}
		SceneBuilder.Add<PowerupsController>();
		SceneBuilder.Add<CouponController>();
		SceneBuilder.Add<CardInfoController>();

		var tracks = SceneBuilder.Add<TrackSelectionController>();
		tracks.TrackList = new[] { SceneBuilder.Add<TrackDisplayData>("FarmersField"), SceneBuilder.Add<TrackDisplayData>("CountryRoad") };
		tracks.PlayerCountImages = new GameObject[3];
		for (int i = 0; i < 3; i++) tracks.PlayerCountImages[i] = new GameObject("PlayerCount" + (i + 2));
		var servers = SceneBuilder.Add<ServerSelectionController>();
		servers.ServerListItemPrefab = Template<ServerListDisplayDataController>("ServerListItem").gameObject;
		servers.ItemList = SceneBuilder.Add<UIScrollList>("ServerList");
		servers.ItemList.scriptWithMethodToInvoke = servers;
		servers.ItemList.methodToInvoke = "ServerSelectedFromList";
		servers.JoinGameButton = SceneBuilder.Add<UIButton>("JoinGameButton");
		servers.JoinGameButton.scriptWithMethodToInvoke = servers;
		servers.JoinGameButton.methodToInvoke = "JoinButtonSelected";
		SceneBuilder.Add<ManualServerSelectionController>();
		SceneBuilder.Add<ConnectedPlayersController>().ConnectedPlayersItemPrefab = Template<ConnectedPlayersDisplayDataController>("ConnectedPlayersItem").gameObject;
		SceneBuilder.Wire();
	}

	static void Panels(UIPanelManager manager, int count)
	{
		for (int i = 0; i < count; i++) SceneBuilder.Child(manager.gameObject, "Panel" + i).AddComponent<UIPanel>().index = i;
	}

	static T Template<T>(string name) where T : Component
	{
		var template = SceneBuilder.Add<T>(name);
		template.gameObject.active = false;
		return template;
	}
}
