/*
 * Runs one race scene from setup to scoring, either single player against three AI vehicles or a
 * networked multiplayer race. StartGame or PrepareForMultiplayerGame spawns and configures the
 * vehicles, lays out powerups and obstacles and builds a ranking table of progress scores;
 * StartRace then starts the vehicles after a one-second delay. While the race runs, FixedUpdate
 * copies speed, lap, position and map coordinates into the shared GameState, and checkpoint events
 * re-rank every vehicle. When the single player passes the last lap, OnGameOver awards money and
 * points, unlocks vehicles, saves the player and raises GameOver; in multiplayer the host collects
 * and sends race results instead. Start must run before either setup method because it creates the
 * GameState they write into.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Signature of the GameOver event, which OnGameOver raises only after the player's new totals and
/// unlocks have been saved.
/// </summary>
public delegate void GameOverDelegate(object sender, System.EventArgs args);

/// <summary>
/// Most public references below are dereferenced without null checks, so each one used by the
/// chosen track and mode must be set on the component before a race is set up.
/// </summary>
public class GameController : MonoBehaviour
{
	#region Constants

	// NOTE: Hack - Use this to start non-player's (AI) vehicle from a different starting position. 
	// To be removed after mesh is fixed
	private const int EASY_LEVEL_VEHICLE_START_POSITION_INDEX = 1;
	/// <summary>
	/// All three levels use 1, so LayoutVehicles puts AI vehicle i at VehicleStartPositions[1 + i];
	/// with three AI vehicles this needs at least four start positions, index 0 being the player's.
	/// </summary>
	private const int MEDIUM_LEVEL_VEHICLE_START_POSITION_INDEX = 1;
	private const int HARD_LEVEL_VEHICLE_START_POSITION_INDEX = 1;
	
	/// <summary>
	/// Base points per finishing place, scaled in OnGameOver by the level percentage, e.g. Medium
	/// second place gives 80 * 300 / 100 = 240 points before the vehicle multiplier.
	/// </summary>
	private const int FIRST_POSITION_BASE_POINTS = 500;
	private const int SECOND_POSITION_BASE_POINTS = 300;
	private const int THIRD_POSITION_BASE_POINTS = 200;

	/// <summary>
	/// Applied as percentage * base / 100 in integer arithmetic; the base values used here divide
	/// evenly, e.g. Easy third place gives 60 * 200 / 100 = 120.
	/// </summary>
	private const int EASY_LEVEL_POINT_PERCENTAGE = 60;
	private const int MEDIUM_LEVEL_POINT_PERCENTAGE = 80;
	private const int HARD_LEVEL_POINT_PERCENTAGE = 100;
	
	/// <summary>
	/// Dollars paid for places 1 to 3 on each difficulty; any other place leaves PositionFastBucks
	/// and PositionPoints at whatever values they already held.
	/// </summary>
	private const int EASY_FIRST_DOLLARS = 500;
	private const int EASY_SECOND_DOLLARS = 350;
	private const int EASY_THIRD_DOLLARS = 200;

	private const int MEDIUM_FIRST_DOLLARS = 750;
	private const int MEDIUM_SECOND_DOLLARS = 550;
	private const int MEDIUM_THIRD_DOLLARS = 400;

	private const int HARD_FIRST_DOLLARS = 1000;
	private const int HARD_SECOND_DOLLARS = 750;
	private const int HARD_THIRD_DOLLARS = 600;

	/// <summary>
	/// Added to GameState.Penalty by HandlePenaltyCollision only while super strength is off, and
	/// subtracted from the player's points in OnGameOver.
	/// </summary>
	private const int CHICKEN_COLLISION_PENALTY = 50;
	private const int COW_COLLISION_PENALTY = 100;
	private const int OBSTACLEVEHICLE_COLLISION_PENALTY = 50;

	/// <summary>
	/// Added to, not assigned to, each waypoint's speed in SetWayPointSpeed, so every call to
	/// StartGame raises the waypoint speeds by another 15.
	/// </summary>
	private const int EASY_LEVEL_WAYPOINT_SPEED = 15;
	private const int MEDIUM_LEVEL_WAYPOINT_SPEED = 15;
	private const int HARD_LEVEL_WAYPOINT_SPEED = 15;
	#endregion
	
	#region Public members

	/// <summary>
	/// Main race camera; its viewport rect is shrunk to nothing while the flythrough plays and
	/// restored to full screen afterwards.
	/// </summary>
	public GameObject CameraGameObject;

	/// <summary>
	/// Camera activated for the 15-second flythrough; it must carry an iTweenEvent named
	/// FlythroughAnimation.
	/// </summary>
	public GameObject FlythroughCameraGameObject;
	
	/// <summary>
	/// Shown while the speed boost powerup is active and the game is not paused, hidden on pause,
	/// deactivation, restart and game over.
	/// </summary>
	public GameObject SpeedBoostGUI;

	/// <summary>
	/// Parent of the corn fence pieces whose vertical scale LayoutObstacles sets per difficulty on
	/// the FarmersField track.
	/// </summary>
	public GameObject CornFenceObject;

	/// <summary>
	/// Parent of the AIWaypoint components whose speeds SetWayPointSpeed raises.
	/// </summary>
	public GameObject AIWaypointObject;
	
	/// <summary>
	/// Collider whose local height SetWaterLevel moves per difficulty on the FarmersField track.
	/// </summary>
	public GameObject WaterCollider;
	
	/// <summary>
	/// Its powerup buttons are refreshed after every powerup pickup so new counts show at once.
	/// </summary>
	public HUDController	_hudController;
	
	/// <summary>
	/// Spawns powerups at layout time and respawns each one the player collects; its coroutines are
	/// stopped on restart.
	/// </summary>
	public PowerupSpawnController _powerupSpawnController;
	
	/// <summary>
	/// Spawns the penalty obstacles on FarmersField and respawns each obstacle the player hits.
	/// </summary>
	public PenaltyObstacleController _penaltyObstacleController;
	
	public VehicleCameraController	_vehicleCameraController;

	/// <summary>
	/// Its props are put back in place whenever obstacles are laid out on the CountryRoad track.
	/// </summary>
	public DestructiblePropsControlller _destructiblePropsControlller;
	
	/// <summary>
	/// Obstacle vehicles used only in single player on CountryRoad: spawned in StartRaceHelper,
	/// paused and resumed with the game, reset at game over.
	/// </summary>
	public AIObstacleVehicleMasterController _aiObstacleVehicleMasterController;
	
	/// <summary>
	/// Player prefabs chosen by vehicle type in StartGame; each needs VehicleController and
	/// SoundController components, both fetched without a null check.
	/// </summary>
	public GameObject			PlayerVehiclePrefabCombine;
	
	public GameObject			PlayerVehiclePrefabATV;
	
	public GameObject			PlayerVehiclePrefabLargeTractor;
	
	public GameObject			PlayerVehiclePrefabGardenTractor;
	
	public GameObject			PlayerVehiclePrefabMediumTractor;
	
	public GameObject			PlayerVehiclePrefabSkidSteer;
	
	public GameObject			PlayerVehiclePrefabUTV;
	
	public GameObject			PlayerVehiclePrefabSprayer;
	
	public GameObject			PlayerVehiclePrefabDozer;
	
	/// <summary>
	/// AI prefabs instantiated by SetAIVehicles, three per race, never of the player's own type on
	/// the matching difficulty.
	/// </summary>
	public GameObject			AIVehiclePrefabCombine;
	
	public GameObject			AIVehiclePrefabATV;
	
	public GameObject			AIVehiclePrefabLargeTractor;
	
	public GameObject			AIVehiclePrefabGardenTractor;
	
	public GameObject			AIVehiclePrefabMediumTractor;
	
	public GameObject			AIVehiclePrefabSkidSteer;
	
	public GameObject			AIVehiclePrefabUTV;
	
	public GameObject			AIVehiclePrefabSprayer;
	
	public GameObject			AIVehiclePrefabDozer;
		
	/// <summary>
	/// Single player puts the player at index 0 and AI vehicles from index 1; multiplayer gives
	/// each connected player the index of its place in the id-sorted player list.
	/// </summary>
	public Vector3[] VehicleStartPositions;

	/// <summary>
	/// Activated on Medium and Hard FarmersField races, deactivated on Easy.
	/// </summary>
	public GameObject[] TreeRocksMedium;

	/// <summary>
	/// Activated only on Hard FarmersField races.
	/// </summary>
	public GameObject[] TreeRocksHard;
	
	/// <summary>
	/// Exactly one of the three bridges is left active on CountryRoad, chosen by difficulty.
	/// </summary>
	public GameObject BridgeEasyLevel;

	public GameObject BridgeMediumLevel;

	public GameObject BridgeHardLevel;
	
	/// <summary>
	/// Receives the player's VehicleController so input drives the spawned vehicle.
	/// </summary>
	public VehicleInputController _vehicleInputController;
	
	/// <summary>
	/// Spawns and resets the local, AI and remote vehicles in multiplayer and owns their event
	/// hookups.
	/// </summary>
	public MultiplayerVehicleManager mpVehicleManager;

	/// <summary>
	/// Replaced by the manager's controller for the local player in PrepareForMultiplayerGame; its
	/// laps, times and position feed GameState in multiplayer.
	/// </summary>
	public NetworkVehicleController _playerNetworkVehicleController;

	/// <summary>
	/// Set only on the host when AI is active; it represents the AI vehicle on the network.
	/// </summary>
	public NetworkVehicleController _aiNetworkVehicleController;

	/// <summary>
	/// Indexed by VehicleType - 1, and each entry's texture arrays by SelectedColor - 1, so entries
	/// must follow the enum order starting at value 1.
	/// </summary>
	public VehicleColorData[] VehicleColors;
	
	/// <summary>
	/// Assigned to the _Cube property of each player vehicle body's shared material.
	/// </summary>
	public Texture VehicleColorReflectionCubeMap;

	/// <summary>
	/// Floating marker raised above an obstacle vehicle the player hits, then hidden when its tween
	/// ends.
	/// </summary>
	public GameObject AIObstaclePenalty;

	/// <summary>
	/// Checkpoints per lap; it turns lap plus checkpoint into a single progress score, e.g. lap 2
	/// at checkpoint 10 scores 10 + 2 * 280 = 570.
	/// </summary>
	public int CheckPointsCount = 280;

	#endregion

	#region Private members

	/// <summary>
	/// Created in Start and shared through the GameState property; every method here reads or
	/// writes race data through it.
	/// </summary>
	private GameState _gameState;
	private SettingsData _gameSettings;
	/// <summary>
	/// Local player's vehicle; most public methods dereference it, so a setup method must have run
	/// first.
	/// </summary>
	private VehicleController _playerVehicleController;
	/// <summary>
	/// Three controllers in single player, one on a multiplayer host with AI; otherwise null until
	/// one of those paths assigns it.
	/// </summary>
	private VehicleController[] _aiVehicleControllers;
	/// <summary>
	/// Remote vehicles in multiplayer; on the host with AI active the AI entry is left out because
	/// it has its own controller.
	/// </summary>
	private NetworkVehicleController[] _networkVehicleControllers;
	private MultiplayerGameManager _multiplayerGameManager;
	/// <summary>
	/// Created only on the host; holds one entry per vehicle that has finished, and reaching the
	/// connected player count ends the race.
	/// </summary>
	private List<MultiplayerRaceResultEntry> _raceResults;
	/// <summary>
	/// Result count last sent, so results are sent again only when the list has grown.
	/// </summary>
	private int _raceResultsItemCount;
	private AudioController _audioController;
	private SoundController _soundController;
	private AppController _appController;
	/// <summary>
	/// Keys are vehicle controllers, values are integer progress scores; sorting it descending
	/// gives race positions.
	/// </summary>
	private Hashtable _rankingData;
	/// <summary>
	/// Last race position sent to each remote vehicle, so a position is sent only when it changes.
	/// </summary>
	private Hashtable _networkVehiclePositionData;
	/// <summary>
	/// Gates FixedUpdate and finish detection; false before the start delay ends, while paused and
	/// after the race ends.
	/// </summary>
	private bool _isGameInProgress;
	private bool _isSpeedBoostPowerupActive;
	private bool _isSuperStrengthPowerupActive;
	/// <summary>
	/// Only affects PointBag pickups, doubling their bonus from 500 to 1000.
	/// </summary>
	private bool _isPointDoublerActive;
	private bool _isMultiplayer;
	private bool _isHost;

	#endregion

	#region Properties

	public GameState GameState
	{
		get { return _gameState; }
		set { _gameState = value; }
	}

	public SettingsData GameSettings
	{
		get { return _gameSettings; }
		set { _gameSettings = value; }
	}

	public AudioController Audio
	{
		get { return _audioController; }
		set { _audioController = value; }
	}

	/// <summary>
	/// Write-only; must be set before PrepareForMultiplayerGame, which reads the multiplayer
	/// manager and node type from it.
	/// </summary>
	public AppController AppController
	{
		set { _appController = value; }
	}

	public NetworkVehicleController PlayerNetworkVehicleController
	{
		get { return _playerNetworkVehicleController; }
	}

	#endregion

	#region Callbacks

	/// <summary>
	/// Occurs when game over event happens.
	/// </summary>
	public event GameOverDelegate GameOver;

	/// <summary>
	/// Occurs when timeout event happens.
	/// </summary>
	public event TimeoutDelegate Timeout;

	/// <summary>
	/// Called when timeout.
	/// </summary>
	/// <param name="eventArgs">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnTimeout(System.EventArgs eventArgs)
	{
		// Stops every vehicle before Timeout listeners run, so nothing keeps moving while they
		// react.
		PauseGame();
		
		// A C# event with no subscribers is null, so it is checked before being raised.
		if (Timeout != null)
		{
			Timeout(this, eventArgs);
		}
	}

	/// <summary>
	/// Called when game over.
	/// </summary>
	/// <param name="eventArgs">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	private void OnGameOver(System.EventArgs eventArgs)
	{
		// Obstacle vehicles exist only in some races, so their controller is reset only when one
		// is assigned.
		if (_aiObstacleVehicleMasterController != null)
		{
			_aiObstacleVehicleMasterController.Reset();
		}
		
		// compute points and dollars based on completion
		switch (_gameState.Track.TrackDifficultyLevel)
		{
			case TrackDifficultyLevel.Easy:
				switch (_gameState.PlayerCurrentPosition)
				{
					case 1:
						_gameState.PositionFastBucks = EASY_FIRST_DOLLARS;
						_gameState.PositionPoints = EASY_LEVEL_POINT_PERCENTAGE * FIRST_POSITION_BASE_POINTS / 100;
						break;
					case 2:
						_gameState.PositionFastBucks = EASY_SECOND_DOLLARS;
						_gameState.PositionPoints = EASY_LEVEL_POINT_PERCENTAGE * SECOND_POSITION_BASE_POINTS / 100;
						break;
					case 3:
						_gameState.PositionFastBucks = EASY_THIRD_DOLLARS;
						_gameState.PositionPoints = EASY_LEVEL_POINT_PERCENTAGE * THIRD_POSITION_BASE_POINTS / 100;
						break;
				}
				break;
				
			case TrackDifficultyLevel.Medium:
				switch (_gameState.PlayerCurrentPosition)
				{
					case 1:
						_gameState.PositionFastBucks = MEDIUM_FIRST_DOLLARS;
						_gameState.PositionPoints = MEDIUM_LEVEL_POINT_PERCENTAGE * FIRST_POSITION_BASE_POINTS / 100;
						break;
					case 2:
						_gameState.PositionFastBucks = MEDIUM_SECOND_DOLLARS;
						_gameState.PositionPoints = MEDIUM_LEVEL_POINT_PERCENTAGE * SECOND_POSITION_BASE_POINTS / 100;
						break;
					case 3:
						_gameState.PositionFastBucks = MEDIUM_THIRD_DOLLARS;
						_gameState.PositionPoints = MEDIUM_LEVEL_POINT_PERCENTAGE * THIRD_POSITION_BASE_POINTS / 100;
						break;
				}
				break;
				
			case TrackDifficultyLevel.Hard:
				switch (_gameState.PlayerCurrentPosition)
				{
					case 1:
						_gameState.PositionFastBucks = HARD_FIRST_DOLLARS;
						_gameState.PositionPoints = HARD_LEVEL_POINT_PERCENTAGE * FIRST_POSITION_BASE_POINTS / 100;
						break;
					case 2:
						_gameState.PositionFastBucks = HARD_SECOND_DOLLARS;
						_gameState.PositionPoints = HARD_LEVEL_POINT_PERCENTAGE * SECOND_POSITION_BASE_POINTS / 100;
						break;
					case 3:
						_gameState.PositionFastBucks = HARD_THIRD_DOLLARS;
						_gameState.PositionPoints = HARD_LEVEL_POINT_PERCENTAGE * THIRD_POSITION_BASE_POINTS / 100;
						break;
				}
				break;
				
		}

		// Scales the place points by the vehicle's multiplier; e.g. with a multiplier of 2, Easy
		// first place gives 300 * 2 = 600.
		_gameState.PositionPoints = _gameState.PositionPoints * _playerVehicleController.Vehicle.PointMultiplier;

		// insert or update database with new player stats
		_gameState.Player.FastBucks = _gameState.Player.FastBucks + _gameState.PositionFastBucks;
		// Example: 1000 stored points, 600 place points, one point bag (500) and a cow hit (100)
		// give 1000 + (600 + 500) - 100 = 2000.
		_gameState.Player.Points = _gameState.Player.Points + (_gameState.PositionPoints + _gameState.Bonus) - _gameState.Penalty;

		// A large penalty could push the total below zero, so it is clamped before saving and
		// before the unlock thresholds are checked.
		if (_gameState.Player.Points < 0)
		{
			_gameState.Player.Points = 0;
		}

		long points = _gameState.Player.Points;
		
		// With zero points no vehicle thresholds are tested, so nothing new is unlocked.
		if (points > 0)
		{
			ArrayList unlockedVehicleTypes = GetUnLockedVehicleTypeList();
			ArrayList newVehicles = new ArrayList();
			
			// This checks enum values 1 to 9. A type already in UnlockedVehicles is never added
			// twice.
			for (int i = 1; i <= 9; i++)
			{
				VehicleType vehicleType = (VehicleType)i;
			
				if (!unlockedVehicleTypes.Contains(vehicleType))
				{
					// Thresholds are compared with the player's whole saved total, not just this
					// race's earnings, so every type whose threshold has been reached is unlocked
					// in one pass.
					if (points >= VehicleData.GetPointsToUnlockForVehicle(vehicleType))
					{
						newVehicles.Add(new VehicleData(vehicleType));
					}
				}
			}
			
			if (newVehicles.Count > 0)
			{
				// Arrays cannot grow, so a larger one is built: existing vehicles copied first,
				// new ones appended; e.g. 2 existing plus 1 new gives 3 entries with the new one
				// at index 2.
				int existingLength = _gameState.Player.UnlockedVehicles.Length;
				VehicleData[] temp = new VehicleData[existingLength + newVehicles.Count];
				_gameState.Player.UnlockedVehicles.CopyTo(temp, 0);
				
				for (int i = 0; i < newVehicles.Count; i++)
				{
					temp[existingLength + i] = (VehicleData)newVehicles[i];
				}
				
				_gameState.Player.UnlockedVehicles = temp;
			}
		
			unlockedVehicleTypes = null;
			newVehicles = null;
		}
		
		// Saved before GameOver is raised, so listeners already see the persisted totals and
		// unlocks.
		PersistenceManager.SavePlayerData(_gameState.Player);

		// The boost GUI and super strength are turned off here because the race has ended while
		// they may still be on.
		if (_isSpeedBoostPowerupActive)
		{
			SpeedBoostGUI.SetActiveRecursively(false);
		}

		if (_isSuperStrengthPowerupActive)
		{
			_playerVehicleController.SetupSuperStrength(false);
		}
		
		if (GameOver != null)
		{
			GameOver(this, eventArgs);
		}
	}
	
	/// <summary>
	/// Builds a list of the VehicleType of each unlocked vehicle for the Contains checks in
	/// OnGameOver; returns an empty list when nothing is unlocked.
	/// </summary>
	private ArrayList GetUnLockedVehicleTypeList()
	{
		ArrayList unlockedVehicleTypes = new ArrayList();
		
		if (_gameState.Player.UnlockedVehicles.Length > 0)
		{
			for (int i = 0, len = _gameState.Player.UnlockedVehicles.Length; i < len; i++)
			{
				unlockedVehicleTypes.Add(_gameState.Player.UnlockedVehicles[i].VehicleType);
			}
		}
		
		return unlockedVehicleTypes;
	}
	#endregion
	
	#region Unity event functions

	/// <summary>
	/// Creates the GameState that StartGame and PrepareForMultiplayerGame fill, and keeps the race
	/// idle until StartRaceHelper sets the progress flag.
	/// </summary>
	void Start()
	{
		_gameState = new GameState();
		_isGameInProgress = false;
	}

	void Update()
	{
	}

	/// <summary>
	/// Runs every physics step during a race, copying the player's and other vehicles' live values
	/// into GameState for display.
	/// </summary>
	void FixedUpdate()
	{
		if (_isGameInProgress)
		{
			_gameState.CurrentSpeedMilesPerHour = _playerVehicleController.CurrentSpeedMilesPerHour;
			
			if (_isMultiplayer)
			{
				// The multiplayer race timer is advanced here with Time.deltaTime, which gives the
				// fixed step length inside FixedUpdate.
				_playerNetworkVehicleController.TotalLapTime += Time.deltaTime;
				
				_gameState.LapTimeElapsed = _playerNetworkVehicleController.LapTime;
				_gameState.PlayerCurrentLap = _playerNetworkVehicleController.CurrentLap;
				_gameState.PlayerCurrentPosition = _playerNetworkVehicleController.CurrentPosition;
				_gameState.RaceTimeElapsed = _playerNetworkVehicleController.TotalLapTime;
				
				// Slot 0 of the map coordinates is always the local player in both modes.
				_gameState.VehicleMapCoordinates[0] = _playerNetworkVehicleController.PositionInMapCoordinates;

				// Host with AI: slot 1 is the AI and remote vehicles start at slot 2; e.g. 4
				// connected entries with AI give 2 remote vehicles in slots 2 and 3 of a 4-slot
				// array.
				if (_isHost && _multiplayerGameManager.IsAIActive)
				{
					_gameState.VehicleMapCoordinates[1] = _aiNetworkVehicleController.PositionInMapCoordinates;

					for (int i = 0; i < _networkVehicleControllers.Length; i++)
					{
						_gameState.VehicleMapCoordinates[i + 2] = _networkVehicleControllers[i].PositionInMapCoordinates;
					}
				}
				else
				{
					// Without a local AI controller, remote vehicles fill the slots right after
					// the player.
					for (int i = 0; i < _networkVehicleControllers.Length; i++)
					{
						_gameState.VehicleMapCoordinates[i + 1] = _networkVehicleControllers[i].PositionInMapCoordinates;
					}
				}
			}
			else
			{
				_gameState.LapTimeElapsed = _playerVehicleController.LapTime;
				_gameState.PlayerCurrentLap = _playerVehicleController.CurrentLap;
				_gameState.PlayerCurrentPosition = _playerVehicleController.CurrentPosition;
				_gameState.RaceTimeElapsed = _playerVehicleController.TotalTime;
				
				_gameState.VehicleMapCoordinates[0] = _playerVehicleController.PositionInMapCoordinates;
				
				// AI vehicle i - 1 goes to slot i; SetAIVehicles sized the array to 4 for the
				// player plus three AI vehicles.
				for (int i = 1; i <= _aiVehicleControllers.Length; i++)
				{
					_gameState.VehicleMapCoordinates[i] = _aiVehicleControllers[i - 1].PositionInMapCoordinates;
				}
				
				// Speed boost is applied every physics step, and only in single player.
				_playerVehicleController.ApplySpeedBoost(_isSpeedBoostPowerupActive);
			}
			
			_gameState.IsPlayerHeadingWrongWay = _playerVehicleController.IsWrongWay; 
		}		
	}

	void Awake ()
	{
	}

	#endregion
	
	#region Public methods
	
	/// <summary>
	/// Single-player setup: spawns the player's vehicle, its three AI rivals and the track layout,
	/// and subscribes to checkpoint, powerup and penalty events; StartRace must be called
	/// afterwards to start driving.
	/// </summary>
	public void StartGame(PlayerData player, VehicleData vehicle, TrackData track)
	{
		_gameState.Player = player;
		_gameState.Player.CurrentVehicle = vehicle;
		_gameState.Track = track;

		GameObject playerVehicle = null;
		
		// create single player player vehicle 
		switch (vehicle.VehicleType)
		{			
			case VehicleType.ATV:
				playerVehicle = Instantiate(PlayerVehiclePrefabATV) as GameObject;
				break;
			case VehicleType.Combine:
				playerVehicle = Instantiate(PlayerVehiclePrefabCombine) as GameObject;
				break;
			case VehicleType.Dozer:
				playerVehicle = Instantiate(PlayerVehiclePrefabDozer) as GameObject;
				break;
			case VehicleType.GardenTractor:
				playerVehicle = Instantiate(PlayerVehiclePrefabGardenTractor) as GameObject;
				break;
			case VehicleType.LargeTractor:
				playerVehicle = Instantiate(PlayerVehiclePrefabLargeTractor) as GameObject;
				break;
			case VehicleType.MediumTractor:
				playerVehicle = Instantiate(PlayerVehiclePrefabMediumTractor) as GameObject;
				break;			
			case VehicleType.SkidSteer:
				playerVehicle = Instantiate(PlayerVehiclePrefabSkidSteer) as GameObject;
				break;
			case VehicleType.Sprayer:
				playerVehicle = Instantiate(PlayerVehiclePrefabSprayer) as GameObject;
				break;
			case VehicleType.UTV:
				playerVehicle = Instantiate(PlayerVehiclePrefabUTV) as GameObject;
				break;
		}
		
		if (playerVehicle != null)
		{
			_playerVehicleController = (VehicleController)playerVehicle.GetComponent(typeof(VehicleController));
			_playerVehicleController.Vehicle = vehicle;
			// The dashboard starts hidden; PositionVehicleCamera and the camera toggle decide the
			// view later.
			_playerVehicleController.DashboardGameObject.SetActiveRecursively(false);
			
			// Tractor has no water; no need to activate it in Lake scene.
			if (_playerVehicleController.WaterSplashPrefab != null)
			{
				_playerVehicleController.WaterSplashPrefab.SetActiveRecursively(false);
			}
			
			// Colours the new vehicle from the player's selected colour before it is shown.
			UpdateVehicleColor(_playerVehicleController);
		}
		else
		{
			return;
		}
		
		// Must come before the ranking table and LayoutVehicles, which both iterate the AI
		// controllers it creates.
		SetAIVehicles();

		_vehicleInputController.PlayerVehicleController = _playerVehicleController;
		_playerVehicleController.Vehicle = vehicle;
		_playerVehicleController.ControlMode = ControlMode.PlayerControl;		
		_playerVehicleController.IsAutoAccelerationOn = _gameSettings.IsAutoAccelerationOn;
		_playerVehicleController.ResetOnCollision = _gameSettings.ResetVehicleOnCollision;
		_playerVehicleController.CheckPointsCount = CheckPointsCount;
		// The same checkpoint handler serves the player and every AI vehicle, so one ranking pass
		// covers all four.
		_playerVehicleController.CheckpointCollision += new CheckpointCollisionDelegate(this.HandleCheckPointCollision);
		_playerVehicleController.PowerupCollision += new PowerupCollisionDelegate(this.HandlePowerupCollision);
		_playerVehicleController.PenaltyCollision += new PenaltyCollisionDelegate(this.HandlePenaltyCollision);
		_playerVehicleController.SetupVehicleParameters(track.TrackType);
		
		// Every vehicle starts with a progress score of 0; checkpoint events replace these scores
		// as vehicles advance.
		_rankingData = new Hashtable();
		_rankingData.Add(_playerVehicleController, 0);

		for (int i = 0; i < _aiVehicleControllers.Length; i++)
		{
			_rankingData.Add(_aiVehicleControllers[i], 0);
			_aiVehicleControllers[i].CheckpointCollision += new CheckpointCollisionDelegate(this.HandleCheckPointCollision);
			_aiVehicleControllers[i].ControlMode = ControlMode.AIControl;
			_aiVehicleControllers[i].CheckPointsCount = CheckPointsCount;
			_aiVehicleControllers[i].SetupVehicleParameters(track.TrackType);
		}

		// Vehicles are placed before powerups and obstacles are spawned, and waypoint speeds are
		// raised last.
		LayoutVehicles();
		LayoutPowerups();
		LayoutObstacles();
		SetWayPointSpeed();
		
		// set up sound for in game
		_soundController = (SoundController)_playerVehicleController.GetComponent(typeof(SoundController));
		// The vehicle is silent until StartRace applies the SFX volume from the settings.
		_soundController.SettingsVolume = 0;
		
		// fx
		if (_gameSettings.VFXSetting == SettingsData.VFXSettings.On)
		{
			_playerVehicleController.TurnOnVfx();
		}
		else
		{
			_playerVehicleController.TurnOffVfx();
		}
		
		// sensitivity
		_playerVehicleController.SetAccelerometerSensitivity(_gameSettings.ControlSensitivity);		
	}
		
	/// <summary>
	/// Multiplayer setup: spawns one vehicle per connected entry in player id order, marks the
	/// local one player-controlled, builds the AI vehicle on the host when AI is active, and, when
	/// the local vehicle exists, builds the ranking table from all of them.
	/// </summary>
	public void PrepareForMultiplayerGame(PlayerData playerData, VehicleData vehicle, TrackData track)
	{
		_gameState.Player = playerData;
		_gameState.Player.CurrentVehicle = vehicle;
		_gameState.Track = track;
		
		mpVehicleManager.MultiplayerGameManager = _appController.MultiplayerGameManager;
		_multiplayerGameManager = _appController.MultiplayerGameManager;
		
		// The multiplayer and host flags are only ever set to true here, never cleared.
		if (_appController.IsMultiplayer)
		{
			_isMultiplayer = true;
		
			if (_appController.MultiplayerNodeType == MultiplayerNodeType.Client)
			{
				_isHost = false;
				// Clients get their race position from the host rather than computing rankings
				// themselves.
				_multiplayerGameManager.Client_VehiclePositionReceived += new EventHandler<VehiclePositionEventArgs>(Client_VehiclePositionReceived);
			}
			else
			{
				_isHost = true;
				// Only the host gets a results list, matching the host-only checkpoint handler
				// that fills it.
				_raceResults = new List<MultiplayerRaceResultEntry>();
			}
		}
		
		// Sort player by playerId
		_multiplayerGameManager.ConnectedPlayers.Sort(SortPlayersById);
		
		// Spawn
		MultiplayerClientMetadata playerMetadata = _multiplayerGameManager.ClientMetadata;

		// Exclude player. If host and AI is active exclude AI as well
		if (_isHost && _multiplayerGameManager.IsAIActive)
		{
			// The connected list includes the local player and, on a host with AI, the AI entry;
			// e.g. 4 entries with AI leave 2 remote vehicles, without AI 3.
			_networkVehicleControllers = new NetworkVehicleController[_multiplayerGameManager.ConnectedPlayers.Count - 2];
		}
		else
		{
			_networkVehicleControllers = new NetworkVehicleController[_multiplayerGameManager.ConnectedPlayers.Count - 1];
		}
		
		int networkControllerIndex = 0;
		
		// Quaternion.Euler(new Vector3(0, 180, 0)) => Farmers Field Track
		// Quaternion.Euler(new Vector3(0, 90, 0)) => Country Road Track
		Vector3 vehicleDirectionRotation = Vector3.zero;
		
		// Tracks other than these two keep a zero rotation.
		switch (_gameState.Track.TrackType)
		{			
			case TrackType.FarmersField:
				vehicleDirectionRotation = new Vector3(0, 180, 0);
				break;
			
			case TrackType.CountryRoad:
				vehicleDirectionRotation = new Vector3(0, 90, 0);
				break;
		}
		
		int playerCount = 0;

		foreach (MultiplayerClientMetadata client in _multiplayerGameManager.ConnectedPlayers)
		{		
			if (client.PlayerId == playerMetadata.PlayerId)
			{
				// The local player's start slot is its index in the sorted list.
				mpVehicleManager.SpawnPlayerVehicle(playerMetadata.PlayerId, client.SelectedVehicleType, VehicleStartPositions[playerCount], Quaternion.Euler(vehicleDirectionRotation));
				
				_playerVehicleController = (VehicleController)mpVehicleManager.PlayerVehicleGameObject.GetComponent(typeof(VehicleController));
				
				if (_playerVehicleController != null)
				{
					_playerVehicleController.Vehicle = vehicle;
					// The passed VehicleData is overwritten with the type and colour this client
					// selected in the lobby.
					_playerVehicleController.Vehicle.VehicleType = client.SelectedVehicleType;
					_playerVehicleController.Vehicle.SelectedColor = client.SelectedVehicleColor;
					_playerVehicleController.DashboardGameObject.SetActiveRecursively(false);
				
					// Tractor has no water; no need to activate it in Lake scene.
					if (_playerVehicleController.WaterSplashPrefab != null)
					{
						_playerVehicleController.WaterSplashPrefab.SetActiveRecursively(false);
					}
					
					_playerNetworkVehicleController = mpVehicleManager.PlayerNetworkVehicleController;
					_playerNetworkVehicleController.NameDisplayController.NameText = client.PlayerName;
					_playerNetworkVehicleController.PlayerName = client.PlayerName;
				
					UpdateVehicleColor(_playerVehicleController);

					_vehicleInputController.PlayerVehicleController = _playerVehicleController;
					_playerVehicleController.ControlMode = ControlMode.PlayerControl;		
					_playerVehicleController.IsAutoAccelerationOn = _gameSettings.IsAutoAccelerationOn;
					_playerVehicleController.ResetOnCollision = _gameSettings.ResetVehicleOnCollision;
					_playerVehicleController.SetupVehicleParameters(track.TrackType);
					
					// set up sound for in game
					_soundController = (SoundController)_playerVehicleController.GetComponent(typeof(SoundController));
					_soundController.SettingsVolume = 0;
					
					_playerNetworkVehicleController.CheckPointsCount = CheckPointsCount;
					
					if (_isHost)
					{
						// Only the host subscribes to checkpoints, because only the host ranks
						// vehicles and sends positions and results.
						_playerNetworkVehicleController.CheckpointCollision += new CheckpointCollisionDelegate(this.HandleMultiplayerCheckPointCollision);
					}
										
					if (_gameSettings.VFXSetting == SettingsData.VFXSettings.On)
					{
						_playerVehicleController.TurnOnVfx();
					}
					else
					{
						_playerVehicleController.TurnOffVfx();
					}
					
					_playerVehicleController.SetAccelerometerSensitivity(_gameSettings.ControlSensitivity);		
				}
			}
			else if (_isHost && _multiplayerGameManager.IsAIActive && client.PlayerId == _multiplayerGameManager.AIMetadata.PlayerId)
			{
				mpVehicleManager.SpawnAIVehicle(_multiplayerGameManager.AIMetadata.PlayerId, client.SelectedVehicleType, VehicleStartPositions[playerCount], Quaternion.Euler(vehicleDirectionRotation));
				
				// Setup network vehicle
				UpdateNetworkVehicleColor(mpVehicleManager.AINetworkVehicleController, client.SelectedVehicleColor, client.SelectedVehicleType);	
			
				// The AI array is replaced by a single controller, which the pause, resume and
				// race-start code reach as index 0.
				_aiVehicleControllers = new VehicleController[1];
				_aiVehicleControllers[0] = (VehicleController)mpVehicleManager.AIVehicleGameObject.GetComponent(typeof(VehicleController));
				
				if (_aiVehicleControllers[0] != null)
				{
					// The AI gets fresh vehicle data carrying only the type from its lobby entry.
					VehicleData ai = new VehicleData();
				
					_aiVehicleControllers[0].Vehicle = ai;
					_aiVehicleControllers[0].Vehicle.VehicleType = client.SelectedVehicleType;
					_aiVehicleControllers[0].ControlMode = ControlMode.AIControl;
					_aiVehicleControllers[0].CheckPointsCount = CheckPointsCount;
					_aiVehicleControllers[0].SetupVehicleParameters(track.TrackType);
					
					_aiNetworkVehicleController = mpVehicleManager.AINetworkVehicleController;
					_aiNetworkVehicleController.NameDisplayController.NameText = client.PlayerName;
					_aiNetworkVehicleController.PlayerName = client.PlayerName;
					_aiNetworkVehicleController.CheckPointsCount = CheckPointsCount;

					if (_isHost)
					{
						_aiNetworkVehicleController.CheckpointCollision += new CheckpointCollisionDelegate(this.HandleMultiplayerCheckPointCollision);
					}
				}
			}
			else
			{		
				// Every other entry becomes a remote vehicle; on a client an AI entry also lands
				// here, which is why clients size the array as Count - 1.
				NetworkVehicleController networkVehicleController = mpVehicleManager.SpawnNetworkVehicle(client.PlayerId, client.SelectedVehicleType, VehicleStartPositions[playerCount], Quaternion.Euler(vehicleDirectionRotation));

				UpdateNetworkVehicleColor(networkVehicleController, client.SelectedVehicleColor, client.SelectedVehicleType);

				networkVehicleController.NameDisplayController.NameText = client.PlayerName;
				networkVehicleController.PlayerName = client.PlayerName;
				
				if (_isHost)
				{
					// Clients leave checkpoint tracking of remote vehicles to the host.
					networkVehicleController.CheckPointsCount = CheckPointsCount;
					networkVehicleController.CheckpointCollision += new CheckpointCollisionDelegate(this.HandleMultiplayerCheckPointCollision);
				}
				
				_networkVehicleControllers[networkControllerIndex] = networkVehicleController;
				
				networkControllerIndex++;
			}
			
			// Counts every entry, so each vehicle's start slot matches its sorted index.
			playerCount++;
		}
		
		// One map slot per connected entry, matching the slot layout used in FixedUpdate.
		_gameState.VehicleMapCoordinates = new Vector2[playerCount];
	
		if (_playerVehicleController != null)
		{	
			// All vehicles start with a score of 1; the first checkpoint hit replaces it with a
			// real progress score.
			_rankingData = new Hashtable();
			_rankingData.Add(_playerNetworkVehicleController, 1);
			
			if (_isHost && _multiplayerGameManager.IsAIActive)
			{
				_rankingData.Add(_aiNetworkVehicleController, 1);
			}
	
			_networkVehiclePositionData = new Hashtable();

			for (int i = 0; i < _networkVehicleControllers.Length; i++)
			{		
				_rankingData.Add(_networkVehicleControllers[i], 1);
				// Recorded positions start at 0, so the first ranking pass sends a position for
				// every remote vehicle, since real positions start at 1.
				_networkVehiclePositionData.Add(_networkVehicleControllers[i], 0);
			}
		}
	}
	
	/// <summary>
	/// Orders players by ascending PlayerId for the sort in PrepareForMultiplayerGame.
	/// </summary>
	private int SortPlayersById(MultiplayerClientMetadata x, MultiplayerClientMetadata y) 
	{
		return x.PlayerId.CompareTo(y.PlayerId);
	}

	/// <summary>
	/// Picks three AI rivals for the difficulty from that level's four vehicle types, leaving out
	/// the player's own type; other types fall to each default case, e.g. Easy with a Dozer gives
	/// garden tractor, ATV and UTV.
	/// </summary>
	private void SetAIVehicles()
	{
		switch (_gameState.Track.TrackDifficultyLevel)
		{
			case TrackDifficultyLevel.Easy:
				// An unknown difficulty matches no case and leaves the AI controllers unchanged.
				_aiVehicleControllers = new VehicleController[3];
			
				// add three other non-player vehicles
				switch (_gameState.Player.CurrentVehicle.VehicleType)
				{
					case VehicleType.GardenTractor:
						GameObject ATV = Instantiate(AIVehiclePrefabATV) as GameObject;
						_aiVehicleControllers[0] = (VehicleController)ATV.GetComponent(typeof(VehicleController));
						GameObject UTV = Instantiate(AIVehiclePrefabUTV) as GameObject;
						_aiVehicleControllers[1] = (VehicleController)UTV.GetComponent(typeof(VehicleController));
						GameObject SkidSteer = Instantiate(AIVehiclePrefabSkidSteer) as GameObject;
						_aiVehicleControllers[2] = (VehicleController)SkidSteer.GetComponent(typeof(VehicleController));
						break;		
					case VehicleType.ATV:
						GameObject gardenTractor = Instantiate(AIVehiclePrefabGardenTractor) as GameObject;
						_aiVehicleControllers[0] = (VehicleController)gardenTractor.GetComponent(typeof(VehicleController));
						UTV = Instantiate(AIVehiclePrefabUTV) as GameObject;
						_aiVehicleControllers[1] = (VehicleController)UTV.GetComponent(typeof(VehicleController));
						SkidSteer = Instantiate(AIVehiclePrefabSkidSteer) as GameObject;
						_aiVehicleControllers[2] = (VehicleController)SkidSteer.GetComponent(typeof(VehicleController));
						break;		
					case VehicleType.UTV:
						gardenTractor = Instantiate(AIVehiclePrefabGardenTractor) as GameObject;
						_aiVehicleControllers[0] = (VehicleController)gardenTractor.GetComponent(typeof(VehicleController));
						ATV = Instantiate(AIVehiclePrefabATV) as GameObject;
						_aiVehicleControllers[1] = (VehicleController)ATV.GetComponent(typeof(VehicleController));
						SkidSteer = Instantiate(AIVehiclePrefabSkidSteer) as GameObject;
						_aiVehicleControllers[2] = (VehicleController)SkidSteer.GetComponent(typeof(VehicleController));
						break;		
					case VehicleType.SkidSteer:
					// SkidSteer and any vehicle type not from this level get the garden tractor,
					// ATV and UTV.
					default:
						gardenTractor = Instantiate(AIVehiclePrefabGardenTractor) as GameObject;
						_aiVehicleControllers[0] = (VehicleController)gardenTractor.GetComponent(typeof(VehicleController));
						ATV = Instantiate(AIVehiclePrefabATV) as GameObject;
						_aiVehicleControllers[1] = (VehicleController)ATV.GetComponent(typeof(VehicleController));
						UTV = Instantiate(AIVehiclePrefabUTV) as GameObject;
						_aiVehicleControllers[2] = (VehicleController)UTV.GetComponent(typeof(VehicleController));
						break;
				}
				break;
			
			case TrackDifficultyLevel.Medium:
				_aiVehicleControllers = new VehicleController[3];
			
				// add three other non-player vehicles
				switch (_gameState.Player.CurrentVehicle.VehicleType)
				{
					case VehicleType.UTV:
						GameObject SkidSteer = Instantiate(AIVehiclePrefabSkidSteer) as GameObject;
						_aiVehicleControllers[0] = (VehicleController)SkidSteer.GetComponent(typeof(VehicleController));
						GameObject mediumTractor = Instantiate(AIVehiclePrefabMediumTractor) as GameObject;
						_aiVehicleControllers[1] = (VehicleController)mediumTractor.GetComponent(typeof(VehicleController));
						GameObject dozer = Instantiate(AIVehiclePrefabDozer) as GameObject;
						_aiVehicleControllers[2] = (VehicleController)dozer.GetComponent(typeof(VehicleController));
						break;		
					case VehicleType.SkidSteer:
						GameObject UTV = Instantiate(AIVehiclePrefabUTV) as GameObject;
						_aiVehicleControllers[0] = (VehicleController)UTV.GetComponent(typeof(VehicleController));
						mediumTractor = Instantiate(AIVehiclePrefabMediumTractor) as GameObject;
						_aiVehicleControllers[1] = (VehicleController)mediumTractor.GetComponent(typeof(VehicleController));
						dozer = Instantiate(AIVehiclePrefabDozer) as GameObject;
						_aiVehicleControllers[2] = (VehicleController)dozer.GetComponent(typeof(VehicleController));
						break;		
					case VehicleType.MediumTractor:
						UTV = Instantiate(AIVehiclePrefabUTV) as GameObject;
						_aiVehicleControllers[0] = (VehicleController)UTV.GetComponent(typeof(VehicleController));
						SkidSteer = Instantiate(AIVehiclePrefabSkidSteer) as GameObject;
						_aiVehicleControllers[1] = (VehicleController)SkidSteer.GetComponent(typeof(VehicleController));
						dozer = Instantiate(AIVehiclePrefabDozer) as GameObject;
						_aiVehicleControllers[2] = (VehicleController)dozer.GetComponent(typeof(VehicleController));
						break;		
					// A Dozer or a vehicle type not from this level gets UTV, skid steer and
					// medium tractor.
					default:
						UTV = Instantiate(AIVehiclePrefabUTV) as GameObject;
						_aiVehicleControllers[0] = (VehicleController)UTV.GetComponent(typeof(VehicleController));
						SkidSteer = Instantiate(AIVehiclePrefabSkidSteer) as GameObject;
						_aiVehicleControllers[1] = (VehicleController)SkidSteer.GetComponent(typeof(VehicleController));
						mediumTractor = Instantiate(AIVehiclePrefabMediumTractor) as GameObject;
						_aiVehicleControllers[2] = (VehicleController)mediumTractor.GetComponent(typeof(VehicleController));
						break;
				}
				break;
				
			case TrackDifficultyLevel.Hard:
				_aiVehicleControllers = new VehicleController[3];
			
				// add three other non-player vehicles
				switch (_gameState.Player.CurrentVehicle.VehicleType)
				{
					case VehicleType.Dozer:
						GameObject sprayer = Instantiate(AIVehiclePrefabSprayer) as GameObject;
						_aiVehicleControllers[0] = (VehicleController)sprayer.GetComponent(typeof(VehicleController));
						GameObject largeTractor = Instantiate(AIVehiclePrefabLargeTractor) as GameObject;
						_aiVehicleControllers[1] = (VehicleController)largeTractor.GetComponent(typeof(VehicleController));
						GameObject combine = Instantiate(AIVehiclePrefabCombine) as GameObject;
						_aiVehicleControllers[2] = (VehicleController)combine.GetComponent(typeof(VehicleController));
						break;
					case VehicleType.Sprayer:
						GameObject dozer = Instantiate(AIVehiclePrefabDozer) as GameObject;
						_aiVehicleControllers[0] = (VehicleController)dozer.GetComponent(typeof(VehicleController));
						largeTractor = Instantiate(AIVehiclePrefabLargeTractor) as GameObject;
						_aiVehicleControllers[1] = (VehicleController)largeTractor.GetComponent(typeof(VehicleController));
						combine = Instantiate(AIVehiclePrefabCombine) as GameObject;
						_aiVehicleControllers[2] = (VehicleController)combine.GetComponent(typeof(VehicleController));
						break;
					case VehicleType.LargeTractor:
						dozer = Instantiate(AIVehiclePrefabDozer) as GameObject;
						_aiVehicleControllers[0] = (VehicleController)dozer.GetComponent(typeof(VehicleController));
						sprayer = Instantiate(AIVehiclePrefabSprayer) as GameObject;
						_aiVehicleControllers[1] = (VehicleController)sprayer.GetComponent(typeof(VehicleController));
						combine = Instantiate(AIVehiclePrefabCombine) as GameObject;
						_aiVehicleControllers[2] = (VehicleController)combine.GetComponent(typeof(VehicleController));
						break;
					// A Combine or a vehicle type not from this level gets dozer, sprayer and
					// large tractor.
					default:
					case VehicleType.Combine:
						dozer = Instantiate(AIVehiclePrefabDozer) as GameObject;
						_aiVehicleControllers[0] = (VehicleController)dozer.GetComponent(typeof(VehicleController));
						sprayer = Instantiate(AIVehiclePrefabSprayer) as GameObject;
						_aiVehicleControllers[1] = (VehicleController)sprayer.GetComponent(typeof(VehicleController));
						largeTractor = Instantiate(AIVehiclePrefabLargeTractor) as GameObject;
						_aiVehicleControllers[2] = (VehicleController)largeTractor.GetComponent(typeof(VehicleController));
						break;
				}
				break;
		}
		
		// Four map slots: the player plus the three AI vehicles created above.
		_gameState.VehicleMapCoordinates = new Vector2[4];
	}
	
	/// <summary>
	/// Applies the reflection cube map and the selected colour textures to the player's body and
	/// dashboard; Unity's sharedMaterial changes the material asset, so every renderer using it
	/// changes too.
	/// </summary>
	private void UpdateVehicleColor(VehicleController playerVehicle)
	{
		if (playerVehicle != null)
		{
			// array starts at 0 and enum value starts at 1. So for Combine which is 1, the index needs to be 1 - 1 = 0
			int vehicleTypeIndex = (int)playerVehicle.Vehicle.VehicleType - 1;
			string bodyObject = string.Empty;
			
			switch (playerVehicle.Vehicle.VehicleType)
			{
					case VehicleType.ATV:
						bodyObject = "ATVBody";
						break;					
					case VehicleType.Combine:
						bodyObject = "CombineBody";
						break;
					case VehicleType.GardenTractor:
						bodyObject = "GardenTractorBody";
						break;
					case VehicleType.LargeTractor:
						bodyObject = "LargeTractorBody";
						break;
					case VehicleType.MediumTractor:
						bodyObject = "MediumTractorBody";
						break;		
					case VehicleType.SkidSteer:
						bodyObject = "SkidSteerBody";
						break;
					case VehicleType.UTV:
						bodyObject = "UTVBody";
						break;		
					case VehicleType.Sprayer:
						bodyObject = "SprayerBody";
						break;
					case VehicleType.Dozer:
						bodyObject = "DozerBody";
						break;		
			}
			
			// Finds the named body child under BodyGameObject; the prefab must contain a child
			// with exactly this name.
			Renderer vehicleBodyRenderer = playerVehicle.BodyGameObject.transform.Find(bodyObject).renderer;
			vehicleBodyRenderer.sharedMaterial.SetTexture("_Cube", VehicleColorReflectionCubeMap);
			
			Component[] vehicleBodyPartMeshes = playerVehicle.BodyGameObject.GetComponentsInChildren(typeof(MeshRenderer));
			
			for (int meshIndex = 0; meshIndex < vehicleBodyPartMeshes.Length; meshIndex++)
			{
				MeshRenderer vehicleMesh = (MeshRenderer)vehicleBodyPartMeshes[meshIndex];
				
				// Each MeshRenderer under the body gets the texture for the selected colour; e.g.
				// a Combine (1) with colour 2 uses VehicleColors[0].VehicleColorTextures[1].
				vehicleMesh.sharedMaterial.mainTexture = VehicleColors[vehicleTypeIndex].VehicleColorTextures[(int)playerVehicle.Vehicle.SelectedColor - 1];
			}
			
			// Skid steers have no DashboardBody child looked up here, so only other types get a
			// dashboard texture.
			if (playerVehicle.Vehicle.VehicleType != VehicleType.SkidSteer)
			{
				Renderer vehicleDashboardRenderer = playerVehicle.DashboardGameObject.transform.Find("DashboardBody").renderer;
				vehicleDashboardRenderer.sharedMaterial.mainTexture = VehicleColors[vehicleTypeIndex].DashboardColorTextures[(int)playerVehicle.Vehicle.SelectedColor - 1];
			}
		}
	}
	
	/// <summary>
	/// Colours a remote or AI vehicle; Unity's material property gives each renderer its own
	/// material copy, so vehicles of the same type can show different colours.
	/// </summary>
	private void UpdateNetworkVehicleColor(NetworkVehicleController networkVehicleController, VehicleColor vehicleColor, VehicleType vehicleType)
	{
		int vehicleTypeNumber = (int)vehicleType - 1;
		
		Component[] vehicleBodyPartMeshes = networkVehicleController.BodyGameObject.GetComponentsInChildren(typeof(MeshRenderer));
		
		for (int meshIndex = 0; meshIndex < vehicleBodyPartMeshes.Length; meshIndex++)
		{
			MeshRenderer vehicleMesh = (MeshRenderer)vehicleBodyPartMeshes[meshIndex];
			vehicleMesh.material.mainTexture = VehicleColors[vehicleTypeNumber].VehicleColorTextures[(int)vehicleColor - 1];
		}
	}	

	#region Game state management
	
	/// <summary>
	/// Stops the local vehicle, then the AI, remote or obstacle vehicles depending on mode, mutes
	/// sound and hides the water splash; ResumeGame reverses each step.
	/// </summary>
	public void PauseGame()
	{
		_playerVehicleController.StopVehicle();

		if (_isMultiplayer)
		{
			_playerNetworkVehicleController.Pause();
	
			if (_isHost && _multiplayerGameManager.IsAIActive)
			{
				// On a host with AI the AI has both a local controller and a network controller,
				// and both are paused.
				_aiVehicleControllers[0].StopVehicle();
				_aiNetworkVehicleController.Pause();
			}
			
			for (int i = 0; i < _networkVehicleControllers.Length; i++)
			{
				_networkVehicleControllers[i].Pause();
			}
		}
		else
		{		
			for (int i = 0; i < _aiVehicleControllers.Length; i++)
			{
				_aiVehicleControllers[i].StopVehicle();
			}
			
			if (_isSpeedBoostPowerupActive)
			{
				SpeedBoostGUI.SetActiveRecursively(false);
			}
			
			// Obstacle vehicles are only spawned on CountryRoad in single player, so they are only
			// paused there.
			if (_gameState.Track.TrackType == TrackType.CountryRoad)
			{
				_aiObstacleVehicleMasterController.PauseAllObstacleVehicles();
			}
		}
		
	 	// Clearing the flag stops FixedUpdate's copying and the finish checks until ResumeGame
	 	// sets it again.
	 	_isGameInProgress = false;
		_soundController.SettingsVolume = 0;
		
		if (_playerVehicleController.IsWaterSplashActive)
		{
			_playerVehicleController.WaterSplashPrefab.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Restarts every vehicle and reapplies the current settings, so changes made while paused take
	/// effect on resume.
	/// </summary>
	public void ResumeGame()
	{
		// set the settings and resume game
		_playerVehicleController.IsAutoAccelerationOn = _gameSettings.IsAutoAccelerationOn;
		_playerVehicleController.ResetOnCollision = _gameSettings.ResetVehicleOnCollision;	
		_playerVehicleController.StartVehicle();
			
		if (_isMultiplayer)
		{
			_playerNetworkVehicleController.Resume();

			if (_isHost && _multiplayerGameManager.IsAIActive)
			{
				_aiVehicleControllers[0].StartVehicle();
				
				_aiNetworkVehicleController.Resume();
			}
		
			for (int i = 0; i < _networkVehicleControllers.Length; i++)
			{		
				_networkVehicleControllers[i].Resume();
			}
		}
		else
		{
			for (int i = 0; i < _aiVehicleControllers.Length; i++)
			{
				_aiVehicleControllers[i].StartVehicle();
			}
			
			if (_isSpeedBoostPowerupActive)
			{
				SpeedBoostGUI.SetActiveRecursively(true);
			}
			
			if (_gameState.Track.TrackType == TrackType.CountryRoad)
			{
				_aiObstacleVehicleMasterController.ResumeAllObstacleVehicles();
			}
		}

		_isGameInProgress = true;
		// Sound returns to the settings volume, undoing the mute applied by PauseGame.
		_soundController.SettingsVolume = _gameSettings.SFXVolume;
		
		if (_gameSettings.VFXSetting == SettingsData.VFXSettings.On)
		{
			_playerVehicleController.TurnOnVfx();
		}
		else
		{
			_playerVehicleController.TurnOffVfx();
		}

		_playerVehicleController.SetAccelerometerSensitivity(_gameSettings.ControlSensitivity);	
		
		// The splash only comes back if the vehicle is still in water.
		if (_playerVehicleController.IsWaterSplashActive)
		{
			_playerVehicleController.WaterSplashPrefab.SetActiveRecursively(true);
		}
	}

	/// <summary>
	/// Single-player restart: stops all vehicles, clears race values and active powerup effects,
	/// lays out vehicles, powerups and obstacles again and reloads the saved player, so pickups
	/// from the abandoned race are discarded.
	/// </summary>
	public void RestartGame()
	{
		// stop all coroutines
		_powerupSpawnController.StopAllCoroutines();
		
		_playerVehicleController.StopVehicle();

		// stop all movement
		for (int i = 0; i < _aiVehicleControllers.Length; i++)
		{
			_aiVehicleControllers[i].StopVehicle();
		}

	 	_isGameInProgress = false;
		
		if (_isSpeedBoostPowerupActive)
		{
			SpeedBoostGUI.SetActiveRecursively(false);
		}
		
		if (_isSuperStrengthPowerupActive)
		{
			_playerVehicleController.SetupSuperStrength(false);
		}

		_playerVehicleController.IsAutoAccelerationOn = _gameSettings.IsAutoAccelerationOn;
		_playerVehicleController.ResetOnCollision = _gameSettings.ResetVehicleOnCollision;
		_gameState.LapTimeElapsed = 0;
		_gameState.RaceTimeElapsed = 0;
		_gameState.PlayerCurrentLap = 1;
		// Position 0 until the first checkpoint event ranks the vehicles.
		_gameState.PlayerCurrentPosition = 0;
		_gameState.CurrentSpeedMilesPerHour = 0;		
		_gameState.IsPlayerHeadingWrongWay = false;
		_gameState.Bonus = 0;
		_gameState.Penalty = 0;		
		_gameState.PositionFastBucks = 0;
		_gameState.PositionPoints = 0;
		
		// Unlike StartGame, waypoint speeds are not raised again here.
		LayoutVehicles();
		LayoutPowerups();
		LayoutObstacles();
		
		for (int i = 0; i < _aiVehicleControllers.Length; i++)
		{
			_aiVehicleControllers[i].ResetVehicle();
		}		
		
		_playerVehicleController.ResetVehicle();

		// reload powerups and bag
		PlayerData persistedPlayer = PersistenceManager.GetPlayerData();
		_gameState.Player.FastBucks = persistedPlayer.FastBucks;
		_gameState.Player.Points = persistedPlayer.Points;
		_gameState.Player.PointDoublerPowerupCount = persistedPlayer.PointDoublerPowerupCount;
		_gameState.Player.SpeedBoostPowerupCount = persistedPlayer.SpeedBoostPowerupCount;
		_gameState.Player.StickyWheelsPowerupCount = persistedPlayer.StickyWheelsPowerupCount;
		_gameState.Player.SuperStrengthPowerupCount = persistedPlayer.SuperStrengthPowerupCount;

		// if vfx is on, start them up again
		if (_gameSettings.VFXSetting == SettingsData.VFXSettings.On)
		{
			_playerVehicleController.TurnOnVfx();
		}
		else
		{
			_playerVehicleController.TurnOffVfx();
		}
		
		_playerVehicleController.SetAccelerometerSensitivity(_gameSettings.ControlSensitivity);	
	}

	/// <summary>
	/// Resets the multiplayer game.
	/// </summary>	
	public void ResetMultiplayerGame()
	{
		if (_raceResults != null)
		{
			_raceResults.Clear();
		}

		// Zeroing the sent count makes the first result of the next race trigger a send.
		_raceResultsItemCount = 0;

		_isGameInProgress = false;
		_soundController.SettingsVolume = 0;
		
		_playerVehicleController.StopVehicle();
		_playerNetworkVehicleController.Reset();

		if (_isHost && _multiplayerGameManager.IsAIActive)
		{
			_aiVehicleControllers[0].StopVehicle();
			_aiNetworkVehicleController.Reset();
		}

		for (int i = 0; i < _networkVehicleControllers.Length; i++)
		{
			_networkVehicleControllers[i].StopVehicle();
			_networkVehicleControllers[i].Reset();
		}
	
		// Respawn
		MultiplayerClientMetadata playerMetadata = _multiplayerGameManager.ClientMetadata;
		
		int playerCount = 0;
		
		Vector3 vehicleDirectionRotation = Vector3.zero;
		
		switch (_gameState.Track.TrackType)
		{			
			case TrackType.FarmersField:
				vehicleDirectionRotation = new Vector3(0, 180, 0);
				break;
			
			case TrackType.CountryRoad:
				vehicleDirectionRotation = new Vector3(0, 90, 0);
				break;
		}
		
		// Iterates the list already sorted by id, so each vehicle returns to its original start
		// slot.
		foreach (MultiplayerClientMetadata client in _multiplayerGameManager.ConnectedPlayers)
		{		
			if (client.PlayerId == playerMetadata.PlayerId)
			{
				mpVehicleManager.ResetPlayerVehicle(VehicleStartPositions[playerCount], Quaternion.Euler(vehicleDirectionRotation));
			}
			else if (_isHost && _multiplayerGameManager.IsAIActive && client.PlayerId == _multiplayerGameManager.AIMetadata.PlayerId)
			{
				mpVehicleManager.ResetAIVehicle(VehicleStartPositions[playerCount], Quaternion.Euler(vehicleDirectionRotation));
			}
			else
			{		
				mpVehicleManager.ResetNetworkVehicle(client.PlayerId, VehicleStartPositions[playerCount],  Quaternion.Euler(vehicleDirectionRotation));
			}
			
			playerCount++;
		}

		// Reset vehicles
		_playerVehicleController.ResetVehicle();

		if (_isHost && _multiplayerGameManager.IsAIActive)
		{
			_aiVehicleControllers[0].ResetVehicle();
		}
		
		// Start Visual FX if user selects FX is on
		if (_gameSettings.VFXSetting == SettingsData.VFXSettings.On)
		{
			_playerVehicleController.TurnOnVfx();
		}
		else
		{
			_playerVehicleController.TurnOffVfx();
		}
		
		_playerVehicleController.SetAccelerometerSensitivity(_gameSettings.ControlSensitivity);	
		
		_gameState.LapTimeElapsed = 0;
		_gameState.RaceTimeElapsed = 0;
		_gameState.PlayerCurrentLap = 1;
		// Multiplayer starts every vehicle at position 1, matching the initial ranking score of 1.
		_gameState.PlayerCurrentPosition = 1;
		_gameState.CurrentSpeedMilesPerHour = 0;		
		_gameState.IsPlayerHeadingWrongWay = false;
	}
	
	#endregion
	
	/// <summary>
	/// Single-player placement: rotates all vehicles to the track's start heading, puts the player
	/// at start position 0 and AI vehicle i at the level index plus i.
	/// </summary>
	private void LayoutVehicles()
	{
		int vehicleStartPositionIndex = 1;

		switch (_gameState.Track.TrackDifficultyLevel)
		{
			case TrackDifficultyLevel.Easy:
				vehicleStartPositionIndex = EASY_LEVEL_VEHICLE_START_POSITION_INDEX;
				break;
				
			case TrackDifficultyLevel.Medium:
				vehicleStartPositionIndex = MEDIUM_LEVEL_VEHICLE_START_POSITION_INDEX;
				break;
				
			case TrackDifficultyLevel.Hard:
				vehicleStartPositionIndex = HARD_LEVEL_VEHICLE_START_POSITION_INDEX;
				break;
				
			default:
				vehicleStartPositionIndex = 1;
				break;		
		
		}
		
		// Quaternion.Euler(new Vector3(0, 180, 0)) => Farmers Field Track
		// Quaternion.Euler(new Vector3(0, 90, 0)) => Country Road Track
		Vector3 vehicleDirectionRotation = Vector3.zero;
		
		switch (_gameState.Track.TrackType)
		{			
			case TrackType.FarmersField:
				vehicleDirectionRotation = new Vector3(0, 180, 0);
				break;
			
			case TrackType.CountryRoad:
				vehicleDirectionRotation = new Vector3(0, 90, 0);
				break;
		}

		// Example: with index 1 and three AI vehicles, the AI vehicles go to start positions 1, 2
		// and 3.
		for (int i = 0; i < _aiVehicleControllers.Length; i++)
		{
			_aiVehicleControllers[i].transform.rotation = Quaternion.Euler(vehicleDirectionRotation);	
			
			// NOTE : Hack - Use this to start non-player's (AI) vehicle from a different starting position. 
			// To be removed after mesh is fixed
			_aiVehicleControllers[i].transform.position = VehicleStartPositions[vehicleStartPositionIndex + i];
		}
	
		_playerVehicleController.transform.rotation = Quaternion.Euler(vehicleDirectionRotation);	
		_playerVehicleController.transform.position = VehicleStartPositions[0];
	}
	
	/// <summary>
	/// The spawner needs the difficulty before SpawnAll, so it is set first.
	/// </summary>
	private void LayoutPowerups()
	{
		_powerupSpawnController.TrackDifficultyLevel = _gameState.Track.TrackDifficultyLevel;
		_powerupSpawnController.SpawnAll();
	}
	
	/// <summary>
	/// Sets up track hazards: on FarmersField penalty obstacles, tree and rock sets, corn fence
	/// height and water level by difficulty; on CountryRoad resets props and activates the matching
	/// bridge.
	/// </summary>
	private void LayoutObstacles()
	{
		switch (_gameState.Track.TrackType)
		{
			case TrackType.FarmersField:
				_penaltyObstacleController.LevelDifficulty = _gameState.Track.TrackDifficultyLevel;
				_penaltyObstacleController.SpawnAll();
				
				// Both tree and rock sets are switched off first so the difficulty cases below
				// only need to switch on what they use.
				for (int i = 0; i < TreeRocksMedium.Length; i++)
				{
					TreeRocksMedium[i].SetActiveRecursively(false);
				}
		
				for (int i = 0; i < TreeRocksHard.Length; i++)
				{
					TreeRocksHard[i].SetActiveRecursively(false);
				}
				
				// Asking for every Component, inactive ones included, can return several entries
				// per child; setting an absolute y scale makes the repeats harmless.
				Component[] meshes = CornFenceObject.GetComponentsInChildren(typeof(Component), true);
				
				switch (_gameState.Track.TrackDifficultyLevel)
				{
					case TrackDifficultyLevel.Easy:
						for (int i = 0; i < meshes.Length; i++)
						{
							// The fence parent itself is skipped so only its pieces are rescaled.
							if (meshes[i].transform != CornFenceObject.transform)
							{
								Vector3 scale = meshes[i].transform.localScale;
								scale.y = 1;
								meshes[i].transform.localScale = scale;
							}
						}
						break;
						
					case TrackDifficultyLevel.Medium:						
						for (int i = 0; i < meshes.Length; i++)
						{
							if (meshes[i].transform != CornFenceObject.transform)
							{
								Vector3 scale = meshes[i].transform.localScale;
								// Medium fences are 1.5 high, between Easy's 1 and Hard's 2.
								scale.y = 1.5f;
								meshes[i].transform.localScale = scale;
							}
						}
				
						for (int i = 0; i < TreeRocksMedium.Length; i++)
						{
							TreeRocksMedium[i].SetActiveRecursively(true);
						}
						break;
						
					case TrackDifficultyLevel.Hard:
						for (int i = 0; i < meshes.Length; i++)
						{
							if (meshes[i].transform != CornFenceObject.transform)
							{
								Vector3 scale = meshes[i].transform.localScale;
								scale.y = 2;
								meshes[i].transform.localScale = scale;
							}
						}
						
						// Hard uses both the hard and the medium tree and rock sets.
						for (int i = 0; i < TreeRocksHard.Length; i++)
						{
							TreeRocksHard[i].SetActiveRecursively(true);
						}
								
						for (int i = 0; i < TreeRocksMedium.Length; i++)
						{
							TreeRocksMedium[i].SetActiveRecursively(true);
						}
						break;				
				}
				SetWaterLevel();
				break;
			
			case TrackType.CountryRoad:
				_destructiblePropsControlller.ResetPosition();
				
				switch (_gameState.Track.TrackDifficultyLevel)
				{
					case TrackDifficultyLevel.Easy:
						BridgeMediumLevel.SetActiveRecursively(false);
						BridgeHardLevel.SetActiveRecursively(false);
						BridgeEasyLevel.SetActiveRecursively(true);
						break;
				
					case TrackDifficultyLevel.Medium:
						BridgeEasyLevel.SetActiveRecursively(false);
						BridgeHardLevel.SetActiveRecursively(false);
						BridgeMediumLevel.SetActiveRecursively(true);
						break;
				
					case TrackDifficultyLevel.Hard:
						BridgeEasyLevel.SetActiveRecursively(false);
						BridgeMediumLevel.SetActiveRecursively(false);
						BridgeHardLevel.SetActiveRecursively(true);		
						break;
				}
				break;
		}
	}
	
	/// <summary>
	/// Starts the coroutine by its name as a string, so renaming StartRaceHelper would break this
	/// call without a compile error.
	/// </summary>
	public void StartRace()
	{	
		StartCoroutine("StartRaceHelper");
	}
	
	private IEnumerator StartRaceHelper()
	{
		// Obstacle vehicles are spawned only for single-player CountryRoad races.
		if (!_isMultiplayer && _gameState.Track.TrackType == TrackType.CountryRoad)
		{
			_aiObstacleVehicleMasterController.SpawnForLevel(_gameState.Track.TrackDifficultyLevel);
		}
		
		// Powerup effects from an earlier race are cleared before the new race begins.
		_isPointDoublerActive = false;
		_isSpeedBoostPowerupActive = false;
		_isSuperStrengthPowerupActive = false;		
		_playerVehicleController.SetupStickyWheel(false);
		_playerVehicleController.IsRaceCompleted = false;
		// The player's vehicle starts at once, while the AI and network vehicles are started only
		// after the one-second wait below.
		_playerVehicleController.StartVehicle();
		_soundController.SettingsVolume = _gameSettings.SFXVolume;

		yield return new WaitForSeconds(1.0f);
		
		// wait another second before committing the race
		_isGameInProgress = true;
		
		if (_isMultiplayer)
		{
			_playerNetworkVehicleController.IsRaceCompleted = false;
			_playerNetworkVehicleController.IsVehicleRunning = true;
			
			if (_isHost && _multiplayerGameManager.IsAIActive)
			{
				_aiVehicleControllers[0].IsRaceCompleted = false;
				_aiVehicleControllers[0].StartVehicle();
				_aiNetworkVehicleController.IsRaceCompleted = false;
				_aiNetworkVehicleController.IsVehicleRunning = true;
			}

			// Remote vehicles are only marked running; their movement comes from the network.
			for (int i = 0; i < _networkVehicleControllers.Length; i++)
			{
				_networkVehicleControllers[i].IsVehicleRunning = true;
			}
		}
		else
		{
			for (int i = 0; i < _aiVehicleControllers.Length; i++)
			{
				_aiVehicleControllers[i].IsRaceCompleted = false;
				_aiVehicleControllers[i].StartVehicle();
			}
		}
	}
	
	/// <summary>
	/// Starts the flythrough coroutine by name; it hides the main view for 15 seconds.
	/// </summary>
	public void PlayCameraFlythroughAnimation()
	{
		StartCoroutine("_PlayCameraFlythroughAnimation");
	}

	public IEnumerator _PlayCameraFlythroughAnimation() 
	{	
		FlythroughCameraGameObject.active = true;
		// A zero viewport hides the main camera while the flythrough camera plays.
		CameraGameObject.camera.rect = new Rect(0, 0, 0, 0);	
		iTweenEvent.GetEvent(FlythroughCameraGameObject, "FlythroughAnimation").Play();

		yield return new WaitForSeconds(15f);

		CameraGameObject.camera.rect = new Rect(0, 0, 1, 1);	
		FlythroughCameraGameObject.active = false;
	}	
	
	/// <summary>
	/// Sets the vehicle's view and the camera to the player's current camera view with no
	/// transition.
	/// </summary>
	public void PositionVehicleCamera()
	{
		_playerVehicleController.SetupVehicleView(_gameState.Player.CurrentCameraView);
		_vehicleCameraController.SetVehicleCamera(_playerVehicleController, _gameState.Player.CurrentCameraView);
	}
	
	public void ToggleCameraView()
	{
		StartCoroutine("_ToggleCameraView");
	}
	
	/// <summary>
	/// Cycles the view third person, first person, first person without dashboard, back to third
	/// person, and resets any other value to third person.
	/// </summary>
	private IEnumerator _ToggleCameraView()
	{
		switch (_gameState.Player.CurrentCameraView)
		{
			case CameraViewType.ThirdPerson:
				_gameState.Player.CurrentCameraView = CameraViewType.FirstPerson;
				break;
			case CameraViewType.FirstPerson:
				_gameState.Player.CurrentCameraView = CameraViewType.FirstPersonNoDashBoard;
				break;
			case CameraViewType.FirstPersonNoDashBoard:
				_gameState.Player.CurrentCameraView = CameraViewType.ThirdPerson;
				break;
			default:
				_gameState.Player.CurrentCameraView = CameraViewType.ThirdPerson;
				break;
		}
		
		_vehicleCameraController.TransitionVehicleCamera(_playerVehicleController, _gameState.Player.CurrentCameraView);

		// The vehicle view is switched only after the camera transition has had 0.75 seconds.
		yield return new WaitForSeconds(0.75f);

		_playerVehicleController.SetupVehicleView(_gameState.Player.CurrentCameraView);
		
		// Update if X-ray is off
		if (_isSuperStrengthPowerupActive)
		{
			if (_gameState.Player.CurrentCameraView == CameraViewType.ThirdPerson)
			{
				_playerVehicleController.SetupSuperStrength(true);
			}
			else
			{
				_playerVehicleController.SetupSuperStrength(false);
			}
		}
	}
	
	/// <summary>
	/// Turns on a powerup's effect; sticky wheels set no flag here, and the point doubler only
	/// changes the value of later PointBag pickups.
	/// </summary>
	public void ActivatePowerup(PowerupType powerup)
	{
		switch (powerup)
		{
			case PowerupType.StickyWheels:
				_playerVehicleController.SetupStickyWheel(true);
				break;
			
			case PowerupType.SpeedBoost:				
				_isSpeedBoostPowerupActive = true;
				_vehicleCameraController.IsSpeedBoostPowerupActive = true;
				SpeedBoostGUI.SetActiveRecursively(true);
				break;
			
			case PowerupType.PointDoubler:
				_isPointDoublerActive = true;
				break;
			
			case PowerupType.SuperStrength:
				_isSuperStrengthPowerupActive = true;
				
				// If camera view is third person start X-Ray. Otherwise start it when user toggles camera
				if (_gameState.Player.CurrentCameraView == CameraViewType.ThirdPerson)
				{
					_playerVehicleController.SetupSuperStrength(true);
				}
				break;
		}
	}
	
	/// <summary>
	/// Turns off a powerup's effect; each case undoes the matching case in ActivatePowerup.
	/// </summary>
	public void DeactivatePowerup(PowerupType powerup)
	{
		switch (powerup)
		{
			case PowerupType.StickyWheels:
				_playerVehicleController.SetupStickyWheel(false);
				break;
			
			case PowerupType.SpeedBoost:
				_isSpeedBoostPowerupActive = false;
				_vehicleCameraController.IsSpeedBoostPowerupActive = false;
				SpeedBoostGUI.SetActiveRecursively(false);
				break;
			
			case PowerupType.PointDoubler:
				_isPointDoublerActive = false;
				break;
			
			case PowerupType.SuperStrength:
				_isSuperStrengthPowerupActive = false;
				_playerVehicleController.SetupSuperStrength(false);
				
				break;
		}
	}
	
	#endregion

	#region Event handlers

	/// <summary>
	/// Counts a collected powerup for later use, or for a point bag adds a bonus at once: 1000 with
	/// the point doubler on, 500 otherwise; the powerup is then respawned.
	/// </summary>
	private void HandlePowerupCollision(object sender, PowerupCollisionEventArgs eventArgs)
	{
		// play pickup sound
		if (_audioController)
		{
			_audioController.PlaySFXAudioClip(AudioClipItem.PowerUpGainMusic, false);	
		}

		switch (eventArgs.Powerup.PowerupType)
		{
			case PowerupType.StickyWheels:
				// update GameState
				_gameState.Player.StickyWheelsPowerupCount++;
				break;
			
			case PowerupType.SpeedBoost:
				// update GameState
				_gameState.Player.SpeedBoostPowerupCount++;
				break;
			
			case PowerupType.PointDoubler:
				// update GameState
				_gameState.Player.PointDoublerPowerupCount++;
				break;
			
			case PowerupType.SuperStrength:
				// update GameState
				_gameState.Player.SuperStrengthPowerupCount++;
				break;
			
			case PowerupType.PointBag:
				// The doubled bonus uses HARD_FIRST_DOLLARS, whose value 1000 is twice the normal
				// 500.
				if (_isPointDoublerActive)
				{
					_gameState.Bonus += HARD_FIRST_DOLLARS;
				}
				else
				{
					_gameState.Bonus += 500;
				}
				
				break;
		}
		
		_hudController.UpdatePowerupButtonState();		
		_powerupSpawnController.Respawn(eventArgs.Powerup);
	}

	private void HandlePenaltyCollision(object sender, PenaltyCollisionEventArgs eventArgs)
	{
		/* 
		 * Only add penalty or play collision sound if x-ray powerup is not active.
		 * We don't want to abuse users!
		 */
		 
		 if (!_isSuperStrengthPowerupActive)
		 {
			switch (eventArgs.Penalty)
			{
				case Penalty.Chicken:
					_gameState.Penalty += CHICKEN_COLLISION_PENALTY;
					
					if (_audioController)
					{
						_audioController.PlaySFXAudioClip(AudioClipItem.ObstacleHitAudio, false);	
					}
					
					// Inside this block super strength is off, so the second argument is always
					// true here.
					_penaltyObstacleController.Respawn(eventArgs.CollidingObject, !_isSuperStrengthPowerupActive);
					
					break;
				
				case Penalty.Cow:
					_gameState.Penalty += COW_COLLISION_PENALTY;
					
					if (_audioController)
					{
						_audioController.PlaySFXAudioClip(AudioClipItem.ObstacleHitAudio, false);	
					}
					
					_penaltyObstacleController.Respawn(eventArgs.CollidingObject, !_isSuperStrengthPowerupActive);
					
					break;
	
				case Penalty.AIObstacleVehicle:
					AIObstacleVehicleController aiObstacleVehicleController = (AIObstacleVehicleController)eventArgs.CollidingObject.GetComponent(typeof(AIObstacleVehicleController));
					
					// The flag makes one obstacle vehicle count as a single penalty while it stays
					// in contact, until that flag is cleared.
					if (!aiObstacleVehicleController.IsCollidedWithPlayerCar)
					{
						if (_audioController)
						{
							_audioController.PlaySFXAudioClip(AudioClipItem.ObstacleHitAudio, false);	
						}
						
						// Vibrate on AI vehicle collision
						iPhoneUtils.Vibrate();
						
						_gameState.Penalty += OBSTACLEVEHICLE_COLLISION_PENALTY;
						aiObstacleVehicleController.IsCollidedWithPlayerCar = true;
	
						StartAIObstaclePenaltyAnimation(eventArgs.CollidingObject.transform.position);
					}
					
					break;
			}
		}
	}

	/// <summary>
	/// Starts the AI obstacle penalty animation.
	/// </summary>
	/// <param name='aiObstaclePosition'>
	/// AI obstacle vehicle position, on which the animation will be based (position relative to AI obstacle vehicle)
	/// </param>
	private void StartAIObstaclePenaltyAnimation(Vector3 aiObstaclePosition)
	{
		AIObstaclePenalty.SetActiveRecursively(true);
		
		// Raise AI Obstacle penalty a little higher than Y position of AI Obstacle vehicle
		aiObstaclePosition.y = aiObstaclePosition.y + 2;
		AIObstaclePenalty.transform.position = aiObstaclePosition;
			
		iTween.MoveBy(AIObstaclePenalty, iTween.Hash( "name", 			"AIObstaclePenaltyAnimation", 
													"y", 				3f,
												 	"time", 			2f,
	                                                "easetype", 		"linear",
	                                                "oncompletetarget", gameObject, 
												 	"oncomplete", 		"OnMovingUpCompleted"));
	}

	/// <summary>
	/// Called when moving up Penalty for colliding with AI vehicle obstacle is completed.
	/// </summary>
	public void OnMovingUpCompleted()
	{
		AIObstaclePenalty.SetActiveRecursively(false);
	}

	/// <summary>
	/// Single-player ranking: updates the sender's progress score, sorts all scores descending to
	/// assign positions 1 to 4, then checks whether the player or any AI vehicle has passed the
	/// last lap.
	/// </summary>
	private void HandleCheckPointCollision(object sender, CheckpointCollisioneventArgs eventArgs)
	{
		VehicleController vehicle = (VehicleController)sender;
		// Example: with 280 checkpoints, checkpoint 10 on lap 2 scores 10 + 2 * 280 = 570.
		_rankingData[vehicle] = vehicle.CheckPointCounter + vehicle.CurrentLap * CheckPointsCount;
		
		// Hashtable entries are copied to an array so they can be sorted in place.
		DictionaryEntry[] rankingData = new DictionaryEntry[_rankingData.Count];
		
		int index = 0; 
		foreach (DictionaryEntry entry in _rankingData)
		{
			rankingData[index] = entry;
			index++;
		}
		
		DictionaryEntry temporaryVehiclePosition;
		
		// Sort by bubble sort
		for (int i = rankingData.Length - 2; i >= 0; i--)
		{
			for (int j = 0; j <= i; j++)
			{
				// Sorts highest score first; the <= also swaps equal scores, so vehicles with the
				// same score can trade positions between passes.
				if ((int)rankingData[j].Value <= (int)rankingData[j+1].Value)
				{
					temporaryVehiclePosition = rankingData[j];
					rankingData[j] = rankingData[j + 1];
					rankingData[j + 1] = temporaryVehiclePosition;
				}
			}
		}

		// Set vehicle position
		for (int i = 0; i < rankingData.Length; i++)
		{
			VehicleController vehicleInSortedOrder = (VehicleController)rankingData[i].Key;
			vehicleInSortedOrder.CurrentPosition = i + 1;
		}
		
		_gameState.PlayerCurrentPosition = _playerVehicleController.CurrentPosition;
		_gameState.PlayerCurrentLap = _playerVehicleController.CurrentLap;

		if (_isGameInProgress)
		{
			// player has been selected as winner
			if (_playerVehicleController.CurrentLap > _gameState.Track.LapCount)
			{
				// stop vehicle
				_isGameInProgress = false;
				_playerVehicleController.IsRaceCompleted = true;
				_playerVehicleController.StopEngine();
				_soundController.SettingsVolume = 0;
				
				if (_isSpeedBoostPowerupActive)
				{
					_isSpeedBoostPowerupActive = false;
					// The flag is cleared just above, so DeactivatePowerup is still what hides the
					// boost GUI and camera effect.
					DeactivatePowerup(PowerupType.SpeedBoost);
				}
				
				for (int i = 0; i < _aiVehicleControllers.Length; i++)
				{
					_aiVehicleControllers[i].IsRaceCompleted = true;
					_aiVehicleControllers[i].StopEngine();
				}
				
				// trigger game over
				OnGameOver(new System.EventArgs());
			}
			else
			{
				for (int i = 0; i < _aiVehicleControllers.Length; i++)
				{
					if (!_aiVehicleControllers[i].IsRaceCompleted)
					{
						if (_aiVehicleControllers[i].CurrentLap > _gameState.Track.LapCount)
						{
							_aiVehicleControllers[i].IsRaceCompleted = true;
							_aiVehicleControllers[i].StopEngine();
							// Locks a finished AI vehicle's score above running ones, ordered by
							// finish; e.g. 3 AI vehicles, 3 laps, 280 checkpoints: first place
							// gets (4 - 1) * 5 * 280 = 4200, third 1400, while a running vehicle
							// stays below 4 * 280 + 280 = 1400.
							_rankingData[_aiVehicleControllers[i]] = (_aiVehicleControllers.Length + 1 - _aiVehicleControllers[i].CurrentPosition) * (_gameState.Track.LapCount + 2) * CheckPointsCount;
						}
					}
				}
			}
		}
	}
		
	/// <summary>
	/// Host-only multiplayer ranking: scores and sorts like the single-player handler, sends
	/// changed positions to remote vehicles, records a result for each vehicle that passes the last
	/// lap and sends the results whenever new ones arrive.
	/// </summary>
	private void HandleMultiplayerCheckPointCollision(object sender, CheckpointCollisioneventArgs eventArgs)
	{
		NetworkVehicleController vehicle = (NetworkVehicleController)sender;
		_rankingData[vehicle] = vehicle.CheckPointCounter + vehicle.CurrentLap * CheckPointsCount;
		
		DictionaryEntry[] rankingData = new DictionaryEntry[_rankingData.Count];
		
		int index = 0; 
		foreach (DictionaryEntry entry in _rankingData)
		{
			rankingData[index] = entry;
			index++;
		}
		
		DictionaryEntry temporaryVehiclePosition;
		
		// Sort by bubble sort
		for (int i = rankingData.Length - 2; i >= 0; i--)
		{
			for (int j = 0; j <= i; j++)
			{
				if ((int)rankingData[j].Value <= (int)rankingData[j+1].Value)
				{
					temporaryVehiclePosition = rankingData[j];
					rankingData[j] = rankingData[j + 1];
					rankingData[j + 1] = temporaryVehiclePosition;
				}
			}
		}

		// Set vehicle position
		for (int i = 0; i < rankingData.Length; i++)
		{
			NetworkVehicleController vehicleInSortedOrder = (NetworkVehicleController)rankingData[i].Key;
			vehicleInSortedOrder.CurrentPosition = i + 1;
		}

		// Send Position
		for (int i = 0; i < _networkVehicleControllers.Length; i++)
		{
			int prevPosition = (int)_networkVehiclePositionData[_networkVehicleControllers[i]];
			
			if (prevPosition != _networkVehicleControllers[i].CurrentPosition)
			{			
				_multiplayerGameManager.SendVehiclePosition(_networkVehicleControllers[i].VehicleId, _networkVehicleControllers[i].CurrentPosition);
				_networkVehiclePositionData[_networkVehicleControllers[i]] = _networkVehicleControllers[i].CurrentPosition;
			}
		}
		
		if (_isGameInProgress)
		{
			// NetworkPlayer has been selected as winner
			if (_playerNetworkVehicleController.CurrentLap > _gameState.Track.LapCount && !_playerNetworkVehicleController.IsRaceCompleted)
			{
				// stop vehicle
				_playerNetworkVehicleController.IsRaceCompleted = true;
				_playerNetworkVehicleController.IsVehicleRunning = false;
				_soundController.SettingsVolume = 0;
				
				_playerVehicleController.IsRaceCompleted = true;
				_playerVehicleController.StopEngine();
		
				// Get Race Results 
				MultiplayerRaceResultEntry raceResult = new MultiplayerRaceResultEntry(_playerNetworkVehicleController.VehicleId, 
																						_playerNetworkVehicleController.PlayerName, 
																						_playerNetworkVehicleController.CurrentPosition,
																						_playerNetworkVehicleController.TotalLapTime);

				// Add result to list
				_raceResults.Add(raceResult);

				// The locked score uses remote count + 2, the local player plus the AI, in place
				// of the single-player AI count + 1, keeping finishers above running vehicles.
				_rankingData[_playerNetworkVehicleController] = (_networkVehicleControllers.Length + 2 - _playerNetworkVehicleController.CurrentPosition) * (_gameState.Track.LapCount + 2) * CheckPointsCount;
			}
			
			if (_isHost && _multiplayerGameManager.IsAIActive && !_aiVehicleControllers[0].IsRaceCompleted && _aiVehicleControllers[0].CurrentLap > _gameState.Track.LapCount)
			{
				_aiNetworkVehicleController.IsRaceCompleted = true;
				_aiNetworkVehicleController.IsVehicleRunning = false;
				
				_aiVehicleControllers[0].IsRaceCompleted = true;
				_aiVehicleControllers[0].StopEngine();
		
				// Get Race Results
				MultiplayerRaceResultEntry raceResult = new MultiplayerRaceResultEntry(_aiNetworkVehicleController.VehicleId, 
																						_aiNetworkVehicleController.PlayerName, 
																						_aiNetworkVehicleController.CurrentPosition,
																						_playerNetworkVehicleController.TotalLapTime);
				// Add result to list
				_raceResults.Add(raceResult);

				_rankingData[_aiNetworkVehicleController] = (_networkVehicleControllers.Length + 2 - _aiNetworkVehicleController.CurrentPosition) * (_gameState.Track.LapCount + 2) * CheckPointsCount;
			}

			for (int i = 0; i < _networkVehicleControllers.Length; i++)
			{		
				if (_networkVehicleControllers[i].CurrentLap > _gameState.Track.LapCount && !_networkVehicleControllers[i].IsRaceCompleted)
				{
					_networkVehicleControllers[i].IsRaceCompleted = true;
					_networkVehicleControllers[i].StopVehicle();
		
					// Get Race Results
					MultiplayerRaceResultEntry raceResult = new MultiplayerRaceResultEntry(_networkVehicleControllers[i].VehicleId, 
																							_networkVehicleControllers[i].PlayerName, 
																							_networkVehicleControllers[i].CurrentPosition,
																							_playerNetworkVehicleController.TotalLapTime);
					// Add result to list
					_raceResults.Add(raceResult);
					
					_rankingData[_networkVehicleControllers[i]] = (_networkVehicleControllers.Length + 2 - _networkVehicleControllers[i].CurrentPosition) * (_gameState.Track.LapCount + 2) * CheckPointsCount;
				}
			}
			
			// If race results has entries and number of entries has been changed since last update => Send Results
			if (_raceResults.Count > 0 && (_raceResultsItemCount != _raceResults.Count))
			{
				_raceResultsItemCount = _raceResults.Count;
				_multiplayerGameManager.SendRaceResults(_raceResults);
			}
			
			// When every connected entry has a result, the host ends the race and stops updating
			// the displayed position and lap.
			if (_raceResults.Count >= _multiplayerGameManager.ConnectedPlayers.Count)
			{
				_isGameInProgress = false;
			}
			// Only update position while game is in progress
			else
			{
				_gameState.PlayerCurrentPosition = _playerNetworkVehicleController.CurrentPosition;
				_gameState.PlayerCurrentLap = _playerNetworkVehicleController.CurrentLap;
			}
		}
	}
	
	/// <summary>
	/// Client side: the host's ranking decides the local vehicle's race position.
	/// </summary>
	protected void Client_VehiclePositionReceived(object sender, VehiclePositionEventArgs args)
	{
		_playerNetworkVehicleController.CurrentPosition = args.RacePosition;
	}
	
	#endregion
	
	#region HUD & GUI Helper Methods
	
	/// <summary>
	/// Raises the speed of every AIWaypoint under AIWaypointObject, inactive ones included, by the
	/// level's waypoint speed.
	/// </summary>
	private void SetWayPointSpeed()
	{
		Component[] wayPoints = AIWaypointObject.GetComponentsInChildren(typeof(AIWaypoint), true);
		
		switch (_gameState.Track.TrackDifficultyLevel)
		{
			case TrackDifficultyLevel.Easy:
				for (int i = 0; i < wayPoints.Length; i++)
				{
					// The root object is skipped; only child waypoints are changed.
					if (wayPoints[i].transform != AIWaypointObject.transform)
					{
						AIWaypoint currentWayPoint = (AIWaypoint)wayPoints[i].GetComponent(typeof(AIWaypoint));
						currentWayPoint.speed += EASY_LEVEL_WAYPOINT_SPEED;
					}
				}
				break;
				
			case TrackDifficultyLevel.Medium:
				for (int i = 0; i < wayPoints.Length; i++)
				{
					if (wayPoints[i].transform != AIWaypointObject.transform)
					{
						AIWaypoint currentWayPoint = (AIWaypoint)wayPoints[i].GetComponent(typeof(AIWaypoint));
						currentWayPoint.speed += MEDIUM_LEVEL_WAYPOINT_SPEED;
					}
				}
				break;

			case TrackDifficultyLevel.Hard:
				for (int i = 0; i < wayPoints.Length; i++)
				{
					if (wayPoints[i].transform != AIWaypointObject.transform)
					{
						AIWaypoint currentWayPoint = (AIWaypoint)wayPoints[i].GetComponent(typeof(AIWaypoint));
						currentWayPoint.speed += HARD_LEVEL_WAYPOINT_SPEED;
					}
				}
		
				break;
				
		}
	}
	
	/// <summary>
	/// Sets the water collider's local height per difficulty: 0.3 on Easy, 0 on Medium, -0.3 on
	/// Hard; any other level keeps the current height.
	/// </summary>
	private void SetWaterLevel()
	{
		Vector3 localPosition = WaterCollider.transform.localPosition;
		
		switch (_gameState.Track.TrackDifficultyLevel)
		{
			case TrackDifficultyLevel.Easy:
				localPosition.y = 0.3f;
				break;
				
			case TrackDifficultyLevel.Medium:
				localPosition.y = 0f;
				break;
				
			case TrackDifficultyLevel.Hard:
				localPosition.y = -0.3f;
				break;
		}
		
		WaterCollider.transform.localPosition = localPosition;
	}
	
	#endregion
	
	/// <summary>
	/// Ends the local player's multiplayer race without recording a result; it does nothing until
	/// both the local vehicle and its network controller exist.
	/// </summary>
	public void StopPlayerVehicleInMultiplayerMode()
	{
		if (_playerVehicleController != null && _playerNetworkVehicleController != null)
		{		
			_playerVehicleController.StopEngine();
			_playerNetworkVehicleController.IsRaceCompleted = true;
			_playerNetworkVehicleController.IsVehicleRunning = false;
			_soundController.SettingsVolume = 0;
		}
	}
	
	/// <summary>
	/// Removing a new delegate built from the same method and instance detaches the one added in
	/// PrepareForMultiplayerGame; the null checks allow calling this when no multiplayer game was
	/// prepared.
	/// </summary>
	public void UnregisterMultiplayerEventHandlers()
	{
		if (mpVehicleManager != null)
		{
			mpVehicleManager.UnregisterMultiplayerEventHandlers();
		}

		if (_multiplayerGameManager != null)
		{
			_multiplayerGameManager.Client_VehiclePositionReceived -= new EventHandler<VehiclePositionEventArgs>(Client_VehiclePositionReceived);
		}
	}
}
