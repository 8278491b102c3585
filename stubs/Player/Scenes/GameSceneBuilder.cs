// Stand-in for the GameScene file (Farmer's Field), and the race-scene part it shares with CountryRoadScene.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the FarmersField race through Race, adds the chicken and cow obstacle templates and spawn
/// points, and calls SceneBuilder.Wire last so only fields still null are filled. Race fills fields
/// named by pattern through reflection: the AddPlanes fields by track prefix, player and AI vehicle
/// templates per VehicleType, and manager prefabs by a name prefix plus Player, Network or AI. It
/// lays eight checkpoints 20 units apart on z, each turned 180 degrees for FarmersField and 90
/// otherwise. Templates are inactive objects; Vehicle gives players CarDynamics, Drivetrain and
/// MobileCarController, and AI the four AI driver parts.
/// </summary>
public static class GameSceneBuilder
{
	/// <summary>The checkpoints CP1..CPn of each track: a lap is this many in order.</summary>
	public const int Checkpoints = 8;

	public static void Build()
	{
		var game = Race(TrackType.FarmersField);
		var animals = game._penaltyObstacleController = SceneBuilder.Add<PenaltyObstacleController>();
		animals.ChickenSpawnPoints = AnimalSpawnPoints("ChickenSpawnPoint", 3, true);
		animals.CowSpawnPoints = AnimalSpawnPoints("CowSpawnPoint", 2, false);
		animals.ChickenPrefab = Animal("Chicken", "CK", animals.ChickenSpawnPoints[0]);
		animals.CowPrefab = Animal("Cow", "CW", animals.CowSpawnPoints[0]);
		game.TreeRocksMedium = new[] { new GameObject("TreeRocksMedium") };
		game.TreeRocksHard = new[] { new GameObject("TreeRocksHard") };
		SceneBuilder.Wire();
	}

	/// <summary>
	/// What both race scenes hold: the scene and race controllers, the HUD and its screens, the 18 vehicle
	/// templates, start positions, colours, AI waypoints, checkpoints facing the way the vehicles start, power-ups.
	/// </summary>
	public static GameController Race(TrackType track)
	{
		var heading = Quaternion.Euler(0, track == TrackType.FarmersField ? 180 : 90, 0);
		var camera = SceneBuilder.Add<Camera>("Main Camera");
		camera.tag = "MainCamera";
		SceneBuilder.Add<GameSceneController>().LoadingScreen = SceneBuilder.Add<PackedSprite>("LoadingScreen").gameObject;
		foreach (var boards in typeof(GameSceneController).GetFields())
			if (boards.Name.StartsWith(track.ToString()) && boards.Name.EndsWith("AddPlanes"))
			{
				var plane = SceneBuilder.Add<MeshRenderer>(boards.Name).gameObject;
				plane.active = false;
				boards.SetValue(Runtime.Find<GameSceneController>(), new[] { plane });
			}
		var game = SceneBuilder.Add<GameController>();
		game.CameraGameObject = camera.gameObject;
		game._vehicleCameraController = camera.gameObject.AddComponent<VehicleCameraController>();
		foreach (VehicleType type in Enum.GetValues(typeof(VehicleType)))
		{
			typeof(GameController).GetField("PlayerVehiclePrefab" + type).SetValue(game, Vehicle(type, true));
			typeof(GameController).GetField("AIVehiclePrefab" + type).SetValue(game, Vehicle(type, false));
		}
		game._playerNetworkVehicleController = game._aiNetworkVehicleController = Template("NetworkVehicle").AddComponent<NetworkVehicleController>();
		game.VehicleStartPositions = new[] { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(-4, 0, 0), new Vector3(8, 0, 0) };
		game.VehicleColors = new VehicleColorData[9];
		for (int i = 0; i < 9; i++)
		{
			game.VehicleColors[i] = SceneBuilder.Add<VehicleColorData>("VehicleColor" + (i + 1));
			game.VehicleColors[i].VehicleColorTextures = new[] { new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4) };
			game.VehicleColors[i].DashboardColorTextures = new[] { new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4) };
		}
		game.AIWaypointObject = new GameObject("AIWaypoints");
		game.CheckPointsCount = Checkpoints;
		for (int i = 1; i <= Checkpoints; i++)
		{
			SceneBuilder.Child(game.AIWaypointObject, "Waypoint" + i).AddComponent<AIWaypoint>().speed = 20;
			var checkpoint = SceneBuilder.Add<Checkpoint>("CP" + i);
			checkpoint.CheckPointIndex = i;
			checkpoint.tag = "CP";
			checkpoint.transform.position = new Vector3(0, 0, 20 * i);
			checkpoint.transform.rotation = heading;
		}

		var hud = SceneBuilder.Add<HUDController>();
		foreach (var field in new[] { "LeftIndicator", "RightIndicator", "StickyWheelsActiveIndicator", "SpeedBoostActiveIndicator", "PointDoublerActiveIndicator", "SuperStrengthActiveIndicator" })
			typeof(HUDController).GetField(field).SetValue(hud, SceneBuilder.Add<MeshRenderer>(field).gameObject);
		hud.OtherTractorObjectPrefab = Template("OtherTractor");
		hud.FirstPersonSpeedometerPositions = new Vector3[9];
		var gameOver = SceneBuilder.Add<GameOverController>();
		gameOver.GameOverScreen = Template("GameOverScreen");
		foreach (var field in typeof(GameOverController).GetFields().Where(f => f.FieldType == typeof(SpriteText)))
			field.SetValue(gameOver, SceneBuilder.Child(gameOver.GameOverScreen, field.Name).AddComponent<SpriteText>());
		gameOver.Place = new PackedSprite[4];
		for (int i = 0; i < 4; i++) gameOver.Place[i] = SceneBuilder.Child(gameOver.GameOverScreen, "Place" + (i + 1)).AddComponent<PackedSprite>();
		SceneBuilder.Add<InfoDisplayController>();
		SceneBuilder.Add<GamePauseController>().GamePauseScreen = Template("GamePauseScreen");
		var settings = SceneBuilder.Add<SettingsController>().VFXPanelManager = SceneBuilder.Add<UIPanelManager>("VFXPanelManager");
		for (int i = 0; i < 2; i++) SceneBuilder.Child(settings.gameObject, "Panel" + i).AddComponent<UIPanel>().index = i;

		var powerups = game._powerupSpawnController = SceneBuilder.Add<PowerupSpawnController>();
		powerups.SpeedBoostPrefab = Powerup(PowerupType.SpeedBoost, "SB");
		powerups.StickyWheelsPrefab = Powerup(PowerupType.StickyWheels, "SW");
		powerups.SuperStrengthPrefab = Powerup(PowerupType.SuperStrength, "SS");
		powerups.PointDoublerPrefab = Powerup(PowerupType.PointDoubler, "PD");
		powerups.PointCollectiblePrefab = Powerup(PowerupType.PointBag, "PB");
		powerups.SpeedBoostSpawnPoints = PowerupSpawnPoints(PowerupType.SpeedBoost, 1);
		powerups.StickyWheelsSpawnPoints = PowerupSpawnPoints(PowerupType.StickyWheels, 1);
		powerups.SuperStrengthSpawnPoints = PowerupSpawnPoints(PowerupType.SuperStrength, 1);
		powerups.PointDoublerSpawnPoints = PowerupSpawnPoints(PowerupType.PointDoubler, 1);
		powerups.PointCollectibleSpawnPoints = PowerupSpawnPoints(PowerupType.PointBag, 5);
		Multiplayer(game);
		return game;
	}

	/// <summary>A vehicle template with the add-on parts its driver needs: the player's physics and controls, or the AI driver.</summary>
	static GameObject Vehicle(VehicleType type, bool player)
	{
		var vehicle = SceneBuilder.Add<VehicleController>((player ? "Player" : "AI") + type);
		vehicle.VehicleType = type;
		vehicle.BodyGameObject = SceneBuilder.Child(vehicle.gameObject, "Body");
		SceneBuilder.Child(vehicle.BodyGameObject, type + "Body").AddComponent<MeshRenderer>();
		vehicle.DashboardGameObject = SceneBuilder.Child(vehicle.gameObject, "Dashboard");
		SceneBuilder.Child(vehicle.DashboardGameObject, "DashboardBody").AddComponent<MeshRenderer>();
		vehicle.SteeringGameObject = SceneBuilder.Child(vehicle.DashboardGameObject, "Steering");
		if (type == VehicleType.SkidSteer)
			foreach (var gear in new[] { "LeftGear", "RightGear" }) SceneBuilder.Child(vehicle.SteeringGameObject, gear);
		SceneBuilder.Child(vehicle.gameObject, "VehicleSmoke");
		var go = vehicle.gameObject;
		go.AddComponent<Rigidbody>();
		go.AddComponent<SoundController>();
		if (player)
		{
			go.AddComponent<CarDynamics>().controller = CarDynamics.Controller.Mobile;
			go.AddComponent<Drivetrain>();
			go.AddComponent<MobileCarController>();
		}
		else
			foreach (var ai in new[] { typeof(AIDriverController), typeof(AIDriverMotor), typeof(AIMotorMapping), typeof(AIRespawnController) }) go.AddComponent(ai);
		go.active = false;
		return go;
	}

	/// <summary>Multiplayer: the vehicle manager's player, network and AI templates of each type, each with its network controller and name tag.</summary>
	static void Multiplayer(GameController game)
	{
		var manager = game.mpVehicleManager = SceneBuilder.Add<MultiplayerVehicleManager>();
		var prefix = new[] { "Combine", "ATV", "Large", "Garden", "Medium", "Skidsteer", "Gator", "Sprayer", "Dozer" };
		foreach (VehicleType type in Enum.GetValues(typeof(VehicleType)))
			foreach (var kind in new[] { "Player", "Network", "AI" })
			{
				var vehicle = kind == "Network" ? Template("Network" + type) : Vehicle(type, kind == "Player");
				vehicle.name = kind + type;
				var network = vehicle.AddComponent<NetworkVehicleController>();
				network.BodyGameObject = vehicle.transform.Find("Body")?.gameObject ?? SceneBuilder.Child(vehicle, "Body");
				if (kind == "Network") SceneBuilder.Child(network.BodyGameObject, type + "Body").AddComponent<MeshRenderer>();
				network.NameDisplayController = SceneBuilder.Child(vehicle, "NameDisplay").AddComponent<NameDisplayController>();
				network.NameDisplayController.PlayerNameText = SceneBuilder.Child(network.NameDisplayController.gameObject, "PlayerNameText").AddComponent<SpriteText>();
				typeof(MultiplayerVehicleManager).GetField(prefix[(int)type - 1] + kind + "Prefab").SetValue(manager, vehicle);
			}
		var results = SceneBuilder.Add<MultiPlayerResultsController>();
		results.PlayerListItemPrefab = Template("ResultListItem");
		results.PlayerListItemPrefab.AddComponent<MultiPlayerResultDataController>().Star = SceneBuilder.Child(results.PlayerListItemPrefab, "Star");
		results.PlayerListItemPrefab.transform.Find("Star").gameObject.AddComponent<iTweenEvent>();
		results.RaceAgainButton = SceneBuilder.Add<UIButton>("RaceAgainButton").gameObject;
	}

	static GameObject Template(string name, string tag = "Untagged")
	{
		var template = new GameObject(name) { tag = tag };
		template.active = false;
		return template;
	}

	static GameObject Powerup(PowerupType type, string tag)
	{
		var template = Template(type.ToString(), tag);
		template.AddComponent<Powerup>().PowerupType = type;
		template.AddComponent<Collider>();
		return template;
	}

	static PowerupSpawnPoint[] PowerupSpawnPoints(PowerupType type, int count)
	{
		var points = new PowerupSpawnPoint[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = SceneBuilder.Add<PowerupSpawnPoint>(type + "SpawnPoint" + (i + 1));
			points[i].PowerupType = type;
		}
		return points;
	}

	/// <summary>A chicken or cow: the obstacle with its walking sprite and visibility as a child.</summary>
	static GameObject Animal(string name, string tag, PenaltyObstacleSpawnPoint spawnPoint)
	{
		var template = Template(name, tag);
		var obstacle = template.AddComponent<PenaltyObstacle>();
		template.AddComponent<Collider>();
		var sprite = SceneBuilder.Child(template, name + "Sprite");
		obstacle.ObstacleSprite = sprite.AddComponent<PackedSprite>();
		sprite.AddComponent<MeshRenderer>();
		obstacle.Visibility = sprite.AddComponent<MeshVisibility>();
		obstacle.SpawnPoint = spawnPoint;
		return template;
	}

	/// <summary>Spawn points, one animal each, with the inspector's Easy, Medium and Hard flags: Medium and Hard, and Easy if asked.</summary>
	static PenaltyObstacleSpawnPoint[] AnimalSpawnPoints(string name, int count, bool easy)
	{
		var points = new PenaltyObstacleSpawnPoint[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = SceneBuilder.Add<PenaltyObstacleSpawnPoint>(name + (i + 1));
			points[i].DifficultyLevels = new[] { easy, true, true };
			points[i].EndPoint = new Vector3(5, 0, 0);
		}
		return points;
	}
}
