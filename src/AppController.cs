/*
 * Acts as the single persistent app object that routes between the splash, menu, transition and
 * race scenes and holds the state the scenes share: settings, player, track and multiplayer
 * options. Each scene's controller raises SceneDismissed, and this class picks the next level from
 * the dismissed scene plus _nextSceneToLoad. Every trip between menu and race goes through the
 * transition scene. It also credits in-app purchases to the saved player and passes multiplayer
 * calls on to MultiplayerGameManager and BonjourHelper, naming the local host from the player
 * profile.
 */
using System;
using UnityEngine;

public class AppController : MonoBehaviour
{
	public MultiplayerGameManager MultiplayerGameManager;
	public BonjourHelper BonjourHelper;

	private AudioController _audioController;
	
	private SettingsData _gameSettings;
	private LeaderboardData _leaderBoardData;
	/// <summary>
	/// Node handed to MultiplayerGameManager.ConnectToServer; Awake sets an empty placeholder, so
	/// the chosen server has to be assigned through MultiplayerNodeData before connecting.
	/// </summary>
	private MultiplayerNetworkNode _multiplayerNodeData;
	
	private bool _isMultiplayer;
	
	private SplashSceneController _splashSceneController;
	private MenuSceneController _menuSceneController;
	private GameSceneController _gameSceneController;
	private TransitionSceneController _transitionSceneController;
	
	private InAppPurchaseHelper _inAppPurchaseHelper;
	
	/// <summary>
	/// Destination to load once the transition scene dismisses itself; it is set on every route
	/// that loads TransitionScene.
	/// </summary>
	private Scene _nextSceneToLoad;
	
	/// <summary>
	/// Tells the menu which screen to open after a race; routes that do not come from a race reset
	/// it to NotApplicable so a stale value is not reused.
	/// </summary>
	private ScreenItem _screenToDisplay;
	
	private PlayerData _currentPlayer;
	private TrackData _currentTrack;
	
	private int _maxPlayerCount;
	
	private MultiplayerNodeType _multiplayerNodeType;
	private bool _includeAIInMultiplayer;
		
	public PlayerData CurrentPlayer
	{
		get { return _currentPlayer; }
		set { _currentPlayer = value; }
	}

	public TrackData CurrentTrack
	{
		get { return _currentTrack; }
		set { _currentTrack = value; }
	}
	
	public SettingsData GameSettings
	{
		get { return _gameSettings; }
		set { _gameSettings = value; }
	}
	
	public LeaderboardData LeaderBoard
	{
		get { return _leaderBoardData; }
		set { _leaderBoardData = value; }
	}
	
	public ScreenItem ScreenToDisplay
	{
		get { return _screenToDisplay; }
	}	
	
	public int MaxPlayerCount
	{
		get { return _maxPlayerCount; }
		set { _maxPlayerCount = value; }
	}	
	
	public MultiplayerNodeType MultiplayerNodeType
	{
		get { return _multiplayerNodeType; }
		set { _multiplayerNodeType = value; }
	}	
	
	public bool IsMultiplayer
	{
		get { return _isMultiplayer; }
		set { _isMultiplayer = value; }
	}
	
	public bool IncludeAIInMultiplayer
	{
		get { return _includeAIInMultiplayer; }
		set { _includeAIInMultiplayer = value; }
	}
	
	public MultiplayerNetworkNode MultiplayerNodeData
	{
		get { return _multiplayerNodeData; }
		set { _multiplayerNodeData = value; }
	}
	
	void Awake ()
	{
		Screen.fullScreen = true;
		
		// Keeps this object, and all state above, alive across Application.LoadLevel calls;
		// otherwise routing would stop after the first scene change.
		DontDestroyOnLoad(this);
		
		// Settings and player are loaded before the audio controller is given the settings below.
		_gameSettings = PersistenceManager.GetSettings();
		_currentPlayer = PersistenceManager.GetPlayerData();
		
		_multiplayerNodeData = new MultiplayerNetworkNode(string.Empty, 0);

		// Requires an AudioController in the first scene; it gets the same settings object, so
		// later changes to GameSettings are visible to it.
		_audioController = (AudioController)FindObjectOfType(typeof(AudioController));
		_audioController.GameSettings = _gameSettings;
		
		Input.multiTouchEnabled = false;
	}
	
	// Use this for initialization
	void Start () 
	{
		// Start runs after every Awake in the scene, so the splash controller exists by now; later
		// scenes are hooked in OnLevelWasLoaded instead.
		_splashSceneController = (SplashSceneController)FindObjectOfType(typeof(SplashSceneController));
		_splashSceneController.SceneDismissed += new SceneDismissedDelegate(SceneDismissed);
		
		_inAppPurchaseHelper = (InAppPurchaseHelper)FindObjectOfType(typeof(InAppPurchaseHelper));
		_inAppPurchaseHelper.AddInAppProductTransactionCompletedEventHandler(OnInAppProductTransactionCompleted);
	}
	
	/// <summary>
	/// Each load brings new scene controllers, so the handler is attached again per build index: 1
	/// is the menu, 2 the transition, 3 and 4 race scenes that both use GameSceneController. Index
	/// 0 is covered by Start.
	/// </summary>
	void OnLevelWasLoaded (int level)
	{
		switch(level)
		{
			case 1:
			{
				_menuSceneController = (MenuSceneController)FindObjectOfType(typeof(MenuSceneController));				
				_menuSceneController.SceneDismissed += new SceneDismissedDelegate(SceneDismissed);
				break;
			}
			case 2:
			{
				_transitionSceneController = (TransitionSceneController)FindObjectOfType(typeof(TransitionSceneController));				
				_transitionSceneController.SceneDismissed += new SceneDismissedDelegate(SceneDismissed);
				break;
			}
			case 3:
			{
				_gameSceneController = (GameSceneController)FindObjectOfType(typeof(GameSceneController));				
				_gameSceneController.SceneDismissed += new SceneDismissedDelegate(SceneDismissed);
				break;
			}
			case 4:
			{
				_gameSceneController = (GameSceneController)FindObjectOfType(typeof(GameSceneController));				
				_gameSceneController.SceneDismissed += new SceneDismissedDelegate(SceneDismissed);
				break;
			}
		}
	}
	
	/// <summary>
	/// Example: the menu dismisses with SceneToLoad = CountryRoadScene, so _nextSceneToLoad becomes
	/// CountryRoadScene and TransitionScene loads. When the transition dismisses, CountryRoadScene
	/// loads. When the race ends, TransitionScene loads again with MenuScene as the target.
	/// </summary>
	void SceneDismissed (object sender, SceneNavigationEventArgs eventArgs)
	{
		switch(eventArgs.DismissedScene)
		{
			case Scene.SplashScene:
			{
				_screenToDisplay = ScreenItem.NotApplicable;
				
				Application.LoadLevel("MenuScene");
				break;
			}
			case Scene.MenuScene:
			{
				// A SceneToLoad other than these two loads nothing.
				switch(eventArgs.SceneToLoad)
				{
					case Scene.GameScene:
					{
						_nextSceneToLoad = Scene.GameScene;
						_screenToDisplay = ScreenItem.NotApplicable;
				
						Application.LoadLevel("TransitionScene");
						break;
					}
					case Scene.CountryRoadScene:
					{
						_nextSceneToLoad = Scene.CountryRoadScene;
						_screenToDisplay = ScreenItem.NotApplicable;
				
						Application.LoadLevel("TransitionScene");
						break;
					}
				}
				break;
			}
			case Scene.GameScene:
			{
				// A finished race returns to the menu by way of the transition, carrying the
				// race's requested menu screen.
				_nextSceneToLoad = Scene.MenuScene;
				_screenToDisplay = eventArgs.ScreenToDisplay;
				
				Application.LoadLevel("TransitionScene");
				break;
			}
			case Scene.TransitionScene:
			{
				// The transition scene does not choose its own target; it follows the value stored
				// when it was entered.
				switch(_nextSceneToLoad)
				{
					case Scene.MenuScene:
					{
						Application.LoadLevel("MenuScene");
						break;
					}
					case Scene.GameScene:
					{
						_screenToDisplay = ScreenItem.NotApplicable;
						Application.LoadLevel("GameScene");
						break;
					}
					case Scene.CountryRoadScene:
					{
						_screenToDisplay = ScreenItem.NotApplicable;
						Application.LoadLevel("CountryRoadScene");
						break;
					}
				}
				break;
			}
			case Scene.CountryRoadScene:
			{
				_nextSceneToLoad = Scene.MenuScene;
				_screenToDisplay = eventArgs.ScreenToDisplay;
				
				Application.LoadLevel("TransitionScene");
				break;
			}
		}
	}
	
	/// <summary>
	/// Failed transactions change nothing. On success the saved copy is reloaded, credited and
	/// saved, and then the in-memory player gets the new total so the two agree. Example: 1200
	/// saved plus a 5000 pack gives 6200 in both.
	/// </summary>
	void OnInAppProductTransactionCompleted (object sender, InAppTransactionEventArgs args)
	{
		if (args.Success == true)
		{
			PlayerData playerData = PersistenceManager.GetPlayerData();
			
			playerData.FastBucks = playerData.FastBucks + GetFastBucksValueForProductIdentifier(args.InAppTransaction.ProductIdentifier);
			
			PersistenceManager.SavePlayerData(playerData);

			_currentPlayer.FastBucks = playerData.FastBucks;
		}
	}
	
	/// <summary>
	/// Maps each store product identifier to its amount, with two identifier families giving the
	/// same amounts. An unknown identifier yields 0, so the purchase still saves but adds nothing.
	/// </summary>
	float GetFastBucksValueForProductIdentifier (string productIdentifier)
	{
		float fastBucksValue = 0;
		
		switch (productIdentifier)
		{
			case ("com.dormetecllc.fastlinedormetec.fastbucks.5000"):
			{
				fastBucksValue = 5000;
				break;
			}
			case ("com.dormetecllc.fastlinedormetec.fastbucks.15000"):
			{
				fastBucksValue = 15000;
				break;
			}
			case ("com.dormetecllc.fastlinedormetec.fastbucks.50000"):
			{
				fastBucksValue = 50000;
				break;
			}
			case ("com.dormetecllc.fastlinedormetec.fastbucks.100000"):
			{
				fastBucksValue = 100000;
				break;
			}
			case ("com.dormetecllc.fastlinedormetec.fastbucks.250000"):
			{
				fastBucksValue = 250000;
				break;
			}
			case ("com.dormetecllc.fastlinedormetec.fastbucks.400000"):
			{
				fastBucksValue = 400000;
				break;
			}
			case ("com.dormetecllc.fastlinedormetecandroid.fastbucks.5000"):
			{
				fastBucksValue = 5000;
				break;
			}
			case ("com.dormetecllc.fastlinedormetecandroid.fastbucks.15000"):
			{
				fastBucksValue = 15000;
				break;
			}
			case ("com.dormetecllc.fastlinedormetecandroid.fastbucks.50000"):
			{
				fastBucksValue = 50000;
				break;
			}
			case ("com.dormetecllc.fastlinedormetecandroid.fastbucks.100000"):
			{
				fastBucksValue = 100000;
				break;
			}
			case ("com.dormetecllc.fastlinedormetecandroid.fastbucks.250000"):
			{
				fastBucksValue = 250000;
				break;
			}
			case ("com.dormetecllc.fastlinedormetecandroid.fastbucks.400000"):
			{
				fastBucksValue = 400000;
				break;
			}
		}
		
		return fastBucksValue;
	}	
	
	/// <summary>
	/// A player whose Id is set is shown by their player name; a player with Guid.Empty falls back
	/// to the device's network host name.
	/// </summary>
	string GetLocalHostNameForMultiplayer ()
	{
		string localHostName = string.Empty;
		
		if (_currentPlayer.Id != Guid.Empty)
		{
			localHostName = _currentPlayer.PlayerName;
		}
		else
		{
			localHostName = NetworkHelper.GetLocalHostName();
		}
		
		return localHostName;
	}
	
	/// <summary>
	/// Hosts with the current track, difficulty, player limit, host name, the player's vehicle type
	/// and colour, and the AI flag.
	/// </summary>
	public void StartServer ()
	{
		MultiplayerGameManager.StartServer (CurrentTrack.TrackType, CurrentTrack.TrackDifficultyLevel, MaxPlayerCount, GetLocalHostNameForMultiplayer(), CurrentPlayer.CurrentVehicle.VehicleType, CurrentPlayer.CurrentVehicle.SelectedColor, _includeAIInMultiplayer);		
	}
	
	public void StopServer ()
	{
		MultiplayerGameManager.StopServer();
	}
	
	public void StartBrowsingForService ()
	{
		BonjourHelper.StartBrowsingForService();
	}
	
	public void StopBrowsingForService ()
	{
		BonjourHelper.StopBrowsingForService();
	}

	/// <summary>
	/// Port, track and player limit come from whatever MultiplayerGameManager.ServerMetadata holds
	/// at call time.
	/// </summary>
	public void StartAdvertisingService ()
	{
		BonjourHelper.StartAdvertisingService(GetLocalHostNameForMultiplayer(), MultiplayerGameManager.ServerMetadata.Port, MultiplayerGameManager.ServerMetadata.Track.ToString(), MultiplayerGameManager.ServerMetadata.MaximumPlayersAllowed);
	}

	public void StopAdvertisingService ()
	{
		BonjourHelper.StopAdvertisingService();
	}
	
	/// <summary>
	/// Joins the node in _multiplayerNodeData as this player, with their vehicle type and colour.
	/// </summary>
	public void ConnectToServer () 
	{
		MultiplayerGameManager.ConnectToServer (_multiplayerNodeData, GetLocalHostNameForMultiplayer(), CurrentPlayer.CurrentVehicle.VehicleType, CurrentPlayer.CurrentVehicle.SelectedColor);
	}	

	public void DisconnectFromServer ()
	{
		MultiplayerGameManager.DisconnectFromServer();
	}
	
	/// <summary>
	/// Refreshes the advertised record with the server's current track, player limit and connected
	/// count, for example after a player joins.
	/// </summary>
	public void SetBonjourServiceRecordData()
	{
		MultiplayerServerMetadata serviceMetadata = MultiplayerGameManager.ServerMetadata;
		
		BonjourHelper.SetServiceRecordData(serviceMetadata.Track.ToString(), serviceMetadata.MaximumPlayersAllowed, serviceMetadata.PlayersConnected);
	}
	
	public void StartMultiplayerGame ()
	{
		MultiplayerGameManager.StartMultiplayerGame();
	}

	public void ReadyForGame ()
	{
		MultiplayerGameManager.ReadyForGame();
	}
}
