/*
 * Runs one race scene from loading to exit. Start is a coroutine: it sizes the loading splash,
 * finds the scene's controllers, subscribes to their events and begins either a single-player race
 * or a networked one. When no AppController exists, it races on built-in default data instead.
 * From then on the handlers below drive the race as events arrive: instructions, then countdown,
 * then race, with pause, powerups, game over or timeout along the way. Every exit path raises
 * SceneDismissed with the scene to unload and the screen to show next, and multiplayer exits first
 * remove the network handlers and close the connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameSceneController : MonoBehaviour {
	public AudioSource UIAudio;
	/// <summary>
	/// Each entry is set up and started only once the countdown ends; an empty array simply means
	/// no obstacle traffic.
	/// </summary>
	public ObstacleVehicleController[] ObstacleVehicles;
	public GameObject LoadingScreen;
	/// <summary>
	/// Assigned in the inspector rather than looked up in Start; the multiplayer disconnect
	/// handlers set its Context so that dismissing their alert ends the scene.
	/// </summary>
	public GameMessageController GameMessageController;	
	public GameObject FarmersFieldAddGameObject;		
	/// <summary>
	/// The ad plane arrays below are grouped by track and location; DisplayAd switches on and
	/// retextures only the planes whose location has an active ad.
	/// </summary>
	public GameObject[] FarmersFieldBarnAddPlanes;
	public GameObject[] FarmersFieldWaterTankAddPlanes;
	public GameObject[] FarmersFieldCyrorixBoardAddPlanes;
	public GameObject CountryRoadAddGameObject;
	public GameObject[] CountryRoadWaterTankAddPlanes;
	public GameObject[] CountryRoadCyrorixBoardAddPlanes;	
	public GameObject[] CountryRoadBillBoardAddPlanes;
	public GameObject[] CountryRoadFBillBoardTrisAddPlanes;
    
	private HUDController _hudController;    
	private GameController _gameController;    
	private InfoDisplayController _infoDisplayController;    
	private VehicleInputController _vehicleInputController;    
	private SettingsController _settingsController;    
	private GamePauseController _gamePauseController;    	
	private GameOverController _gameOverController;
	private AppController _appController;
	private AudioController _audioController;
	private TimeoutController _timeoutController;
	private MultiPlayerResultsController _multiPlayerResultsController;
	private MultiplayerGameManager _multiplayerGameManager;
	/// <summary>
	/// Ids of the ads placed by DisplayAd for this race. They are reported as displayed at game
	/// over, and the field stays null if DisplayAd never ran or found no ad list.
	/// </summary>
	private long[] _advertisementIds;
	private AdvertisementManager _advertisementManager;
	
	/// <summary>
	/// Raised by every exit path, which fills in DismissedScene and ScreenToDisplay first; the null
	/// check means nothing happens when no one has subscribed.
	/// </summary>
	public event SceneDismissedDelegate SceneDismissed;
	private void OnSceneDismissed (SceneNavigationEventArgs eventArgs) {
		if (SceneDismissed != null) {
			SceneDismissed (this, eventArgs);
		}
	}
		
	// Use this for initialization
	IEnumerator Start () {
		PackedSprite splash = LoadingScreen.GetComponent<PackedSprite>();			
		// Scales against a 640-pixel reference height. At 800x480 this is 480/640 - 1 = -0.25, so
		// splash.width - splash.width * -0.25 gives 1.25 times the width. At 1280x800 it is +0.25,
		// so both sides grow by 1.25.
		float aspectAdjustor = (float)Screen.height/640 - 1;
		float newWidth = splash.width;
		float newHeight = splash.height;
		// Only the six exact resolutions below change the splash; any other screen keeps its
		// current width and height.
		if (Screen.width == 800 && (Screen.height == 480)){
			newWidth = splash.width - splash.width*aspectAdjustor ;
		} else if ((Screen.width == 854 ) && ( Screen.height == 480 ) ){
			newWidth = splash.width - splash.width*aspectAdjustor ;
		} else if ((Screen.width == 960 ) && ( Screen.height == 540 ) ) {
			newWidth = 360;
			newHeight = splash.height - splash.height * aspectAdjustor;
		}else if ((Screen.width == 1280 ) && ( Screen.height == 752 ) ) {
			newWidth = splash.width + splash.width*aspectAdjustor;
			newHeight = splash.height + splash.height * aspectAdjustor;
		}else if ((Screen.width == 1280 ) && ( Screen.height == 800 ) ) {
			newWidth = splash.width + splash.width*aspectAdjustor;
			newHeight = splash.height + splash.height * aspectAdjustor;
		}else if ((Screen.width == 1280 ) && ( Screen.height == 720 ) ) {
			newWidth = 360;
			newHeight = 200;
		}	
		splash.SetSize(newWidth,newHeight);		
		// Yielding here lets the resized splash be drawn before the lookups and race setup below
		// run.
		yield return new WaitForSeconds(0.1f);
		
		// Keeps the device screen from dimming or locking during play, since a race can go on
		// without touch input.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		_appController = (AppController) FindObjectOfType(typeof(AppController));
        _audioController = (AudioController) FindObjectOfType(typeof(AudioController));
		// Unity's implicit bool test is false for a missing or destroyed object, so the UI audio
		// source is only handed over when an AudioController exists.
		if (_audioController) {
			_audioController.UIAudio = UIAudio;
		}	
        
		// The GameController lookup and event subscriptions are not null-checked, so the scene
		// needs a GameController, HUDController, GamePauseController, InfoDisplayController,
		// GameOverController and SettingsController present.
		_gameController = (GameController) FindObjectOfType (typeof (GameController));   
		_gameController.GameOver += new GameOverDelegate (GameController_GameOver);
		_gameController.Timeout += new TimeoutDelegate (GameController_Timeout);	
		_gameController.Audio = _audioController;
		_gameController.AppController = _appController;
		
        _hudController = (HUDController)FindObjectOfType(typeof(HUDController));
        _hudController.CameraToggleButtonClicked += new CameraToggleButtonClickedDelegate(HUDController_CameraToggleButtonSelected);
		_hudController.PauseButtonClicked += new PauseButtonClickedDelegate(HUDController_PauseButtonSelected);
		_hudController.PowerupActivated += new PowerupActivatedDelegate(HUDController_PowerupActivated);
		_hudController.PowerupExhausted += new PowerupExhaustedDelegate(HUDController_PowerupExhausted);
		
		_gamePauseController = (GamePauseController)FindObjectOfType(typeof(GamePauseController));
		_gamePauseController.OptionsSelected += new OptionsButtonSelectedDelegate(GamePauseController_OptionsSelected);
		// Restart from the pause menu and race again from the game over screen share one handler,
		// RestartGameSelected.
		_gamePauseController.RestartRaceSelected += new RestartRaceButtonSelectedDelegate(RestartGameSelected);
		_gamePauseController.QuitToMenuSelected += new QuitToMenuButtonSelectedDelegate(GamePauseController_QuitToMenuSelected);
		_gamePauseController.ResumeRaceSelected += new ResumeRaceButtonSelectedDelegate(GamePauseController_ResumeSelected);
        
		_infoDisplayController = (InfoDisplayController)FindObjectOfType(typeof(InfoDisplayController));
		_infoDisplayController.GameControlInstructionsDismissed += new GameControlInstructionsDismissedDelegate(InfoDisplayController_GameControlInstructionsDismissed);
		_infoDisplayController.CountDownDone += new CountDownDoneDelegate(InfoDisplayController_CountDownDone);
		// Without an AppController, the instructions and countdown screen gets a fresh default
		// SettingsData.
		if (_appController) {
			_infoDisplayController.GameSettings = _appController.GameSettings;
		} else {
			_infoDisplayController.GameSettings = new SettingsData();			
		}
     	
		_gameOverController = (GameOverController)FindObjectOfType(typeof(GameOverController));
		_gameOverController.MenuSelected += new MenuSelectedDelegate(GameOverController_MenuSelected);
		_gameOverController.RaceAgainSelected += new RaceAgainSelectedDelegate(RestartGameSelected);
        _gameOverController.LeaderBoardSelected += new LeaderBoardSelectedDelegate(GameOverController_LeaderBoardSelected);
                       
		_settingsController = (SettingsController)FindObjectOfType(typeof(SettingsController));        			
		_settingsController.ScreenDismissed += new ScreenDismissedDelegate(SettingsController_ScreenDismissed);	
        		      	
		GameMessageController.MessageDialogDismissed += HandleGameMessageControllerMessageDialogDismissed;
			
		_advertisementManager = (AdvertisementManager)FindObjectOfType(typeof(AdvertisementManager));
		
        // This branch builds fixed data when no AppController is present. The player has no
        // powerups, a third-person camera and one unlocked GardenTractor, and races a Dozer in its
        // first color on an easy one-lap CountryRoad.
        if (_appController == null) {
            PlayerData player = new PlayerData();
            player.StickyWheelsPowerupCount = 0;
            player.SpeedBoostPowerupCount = 0;
            player.PointDoublerPowerupCount = 0;
            player.SuperStrengthPowerupCount = 0;
			player.CurrentCameraView = CameraViewType.ThirdPerson;
			player.UnlockedVehicles = new VehicleData[1];
			player.UnlockedVehicles[0]=new VehicleData(VehicleType.GardenTractor);
			
            VehicleData vehicle = new VehicleData();
            vehicle.VehicleType = VehicleType.Dozer;
            vehicle.SelectedColor = VehicleColor.FirstColor;

            TrackData track = new TrackData();
            track.TrackType = TrackType.CountryRoad;
            track.TrackDifficultyLevel = TrackDifficultyLevel.Easy;
            track.LapCount = 1;

			// GameSettings is a class instance here, so the settings controller below shares this
			// same object, and changes made in the settings screen reach the game controller
			// directly.
			_gameController.GameSettings = new SettingsData();
			_gameController.GameSettings.IsAutoAccelerationOn = false;
            _gameController.GameSettings.ResetVehicleOnCollision = false;
            _gameController.GameSettings.MasterVolume = 0.0f;
            _gameController.GameSettings.SFXVolume = 0.1f;
            _gameController.StartGame(player, vehicle, track);
            _settingsController.GameSettings = _gameController.GameSettings;
			
			// With the track fixed to CountryRoad above, the camera flythrough plays and Start
			// waits 15 seconds before the loading screen is hidden.
			if (track.TrackType == TrackType.CountryRoad) {			
				_gameController.PlayCameraFlythroughAnimation();			
				yield return new WaitForSeconds(15);	
			}
        }
        else {
			_settingsController.GameSettings = _appController.GameSettings;
			_gameController.GameSettings = _appController.GameSettings;	
			// Multiplayer setup registers only the handler set for this node's role. It shows a
			// waiting alert, prepares the local vehicle and then reports readiness. The countdown
			// starts later, when the StartGame event for that role fires.
			if (_appController.IsMultiplayer) {				
				_multiplayerGameManager = _appController.MultiplayerGameManager;				
				_multiPlayerResultsController = (MultiPlayerResultsController)FindObjectOfType (typeof (MultiPlayerResultsController));
				_multiPlayerResultsController.MultiPlayerMenuSelected += new MultiPlayerMenuSelectedDelegate (MultiPlayerResultsController_MenuSelected);
				_multiPlayerResultsController.MultiPlayerRaceAgainSelected += new MultiPlayerRaceAgainSelectedDelegate (MultiPlayerResultsController_RaceAgainSelected);
				
				MultiplayerNodeType nodeType = _appController.MultiplayerNodeType;				
				if (nodeType == MultiplayerNodeType.Client) {
					_multiPlayerResultsController.IsServer = false;
					// These client events and the server events in the other branch are all
					// removed again by UnregisterMultiplayerEventHandlers.
					_multiplayerGameManager.Client_StartGame += Client_StartGame;
					_multiplayerGameManager.Client_ConnectionDisconnected += Client_ConnectionDisconnected;
					_multiplayerGameManager.Client_PlayerDisconnected += Client_PlayerDisconnected;
					_multiplayerGameManager.Client_GamePaused += Client_GamePaused;
					_multiplayerGameManager.Client_GameResumed += Client_GameResumed;
					_multiplayerGameManager.Client_RaceResultsReceived += Client_RaceResultsReceived;	
					_multiplayerGameManager.Client_ResetGame += Client_ResetGame;	 										
								
				} else {				
					_multiPlayerResultsController.IsServer = true;
					
					_multiplayerGameManager.Server_StartGame += Server_StartGame;
					_multiplayerGameManager.Server_ConnectionDisconnected += Server_ConnectionDisconnected;	
					_multiplayerGameManager.Server_PlayerDisconnected += Server_PlayerDisconnected;	
					_multiplayerGameManager.Server_GamePaused += Server_GamePaused;
					_multiplayerGameManager.Server_GameResumed += Server_GameResumed;						
					_multiplayerGameManager.Server_RaceResultsReceived += Server_RaceResultsReceived;
					_multiplayerGameManager.Server_ResetGame += Server_ResetGame;
				}				
				// This alert stays up until Client_StartGame or Server_StartGame dismisses it.
				GameMessageController.BringInAlertScreen(string.Empty, "Waiting for other players to connect", MessageDialogType.None);
				_gameController.PrepareForMultiplayerGame(_appController.CurrentPlayer, _appController.CurrentPlayer.CurrentVehicle, _appController.CurrentTrack);
				_appController.ReadyForGame();					
			} else {			
				
				_gameController.StartGame(_appController.CurrentPlayer, _appController.CurrentPlayer.CurrentVehicle, _appController.CurrentTrack);	
			}
			
			// The flythrough only plays for single-player CountryRoad races, so multiplayer races
			// never wait the 15 seconds.
			if (!_appController.IsMultiplayer && _appController.CurrentTrack.TrackType == TrackType.CountryRoad) {				
				_gameController.PlayCameraFlythroughAnimation();	
				yield return new WaitForSeconds(15);	
			}
			// Ads are placed only on this AppController path, and DisplayAd reads the track from
			// _appController.CurrentTrack.
			DisplayAd();
        }
		// The loading screen is hidden only after any flythrough wait, so it covers the whole
		// setup.
		if (LoadingScreen) {
	 		LoadingScreen.SetActiveRecursively(false);
		}		
		_gameController.PositionVehicleCamera();
		// Single-player races show the control instructions; dismissing them starts the countdown,
		// and the end of the countdown starts the race. Multiplayer skips this step because the
		// network StartGame events start the countdown.
		if (_appController == null || !_appController.IsMultiplayer) {
			_infoDisplayController.ShowGameControlInstructions(ControlMode.PlayerControl);
		}
	}		
	
	/// <summary>
	/// Acts only on dialogs whose Context is "DISCONNECT", which the four disconnect handlers set
	/// before showing their alert. Other dialogs, including the waiting alert, are ignored here.
	/// </summary>
	void HandleGameMessageControllerMessageDialogDismissed(object sender, MessageDialogEventArgs messageEventArgs) {		
		if (messageEventArgs.Context != null && messageEventArgs.Context == "DISCONNECT") {			
			if (_appController.IsMultiplayer) {
				UnregisterMultiplayerEventHandlers();
				if (_appController.MultiplayerNodeType == MultiplayerNodeType.Client) {
					_appController.DisconnectFromServer();
				} else {
					_appController.StopServer();
				}				
			}
			
			SceneNavigationEventArgs eventArgs = new SceneNavigationEventArgs();
			// Maps the track to the scene to unload: FarmersField maps to GameScene and
			// CountryRoad to CountryRoadScene. Any other track type leaves DismissedScene at its
			// default value. The same mapping is repeated in the other exit handlers.
			switch(_gameController.GameState.Track.TrackType) {
			case TrackType.FarmersField:
				eventArgs.DismissedScene = Scene.GameScene;
				break;
			case TrackType.CountryRoad:
				eventArgs.DismissedScene = Scene.CountryRoadScene;
				break;
			}
			eventArgs.ScreenToDisplay = ScreenItem.NotApplicable;
			OnSceneDismissed(eventArgs);
		}
	}
					
	/// <summary>
	/// Second step of the start sequence: the instructions have been closed, so the countdown
	/// begins.
	/// </summary>
	void InfoDisplayController_GameControlInstructionsDismissed (object sender, System.EventArgs eventArgs) {	
		_infoDisplayController.StartCountDown();	
	}
	
	/// <summary>
	/// Final step of the start sequence. The HUD receives the live GameState before it is shown,
	/// then the race and the obstacle vehicles start together.
	/// </summary>
	void InfoDisplayController_CountDownDone (object sender, System.EventArgs eventArgs) {			 			
		_hudController.GameState = _gameController.GameState;
		_hudController.SetActiveHUDGUI(true);
		if (_appController != null && _appController.IsMultiplayer) {
			_hudController.ShowMultiplayerHUD();
		} else {
			_hudController.ShowHUD();
		}
		_gameController.StartRace();
		for (int i = 0; i < ObstacleVehicles.Length; i++) {
			ObstacleVehicles[i].SetupVehicleParameters();
			ObstacleVehicles[i].StartVehicle();		
		}
  	}
		
	/// <summary>
	/// Passing false opens settings from the pause menu. DismissPauseScreen also closes this
	/// settings screen when a network resume or reset arrives.
	/// </summary>
	void GamePauseController_OptionsSelected (object sender, System.EventArgs eventArgs) {
		_settingsController.BringInSettings(false);
	}
	
	/// <summary>
	/// In multiplayer the network handlers are removed before disconnecting or stopping the server,
	/// so no network event reaches this scene while it is being dismissed.
	/// </summary>
	void GamePauseController_QuitToMenuSelected (object sender, System.EventArgs args) {		
		if (_appController.IsMultiplayer) {
			UnregisterMultiplayerEventHandlers();
			if (_appController.MultiplayerNodeType == MultiplayerNodeType.Client) {
				_appController.DisconnectFromServer();
			} else {
				_appController.StopServer();
			}				
		}
		SceneNavigationEventArgs eventArgs = new SceneNavigationEventArgs();		
		switch(_gameController.GameState.Track.TrackType) {
		case TrackType.FarmersField:
			eventArgs.DismissedScene = Scene.GameScene;
			break;
		case TrackType.CountryRoad:
			eventArgs.DismissedScene = Scene.CountryRoadScene;
			break;
		}	
		eventArgs.ScreenToDisplay = ScreenItem.NotApplicable;
		OnSceneDismissed(eventArgs);
	}		
	
	/// <summary>
	/// In multiplayer the manager is also told to resume, so the other players get the matching
	/// GameResumed event.
	/// </summary>
	void GamePauseController_ResumeSelected (object sender, System.EventArgs eventArgs) {
		_hudController.SetActiveHUDGUI(true);
		_gameController.ResumeGame();	
		if (_appController.IsMultiplayer) {
			_multiplayerGameManager.ResumeGame();
		}
	}
	
	void SettingsController_ScreenDismissed (object sender, ScreenNavigationEventArgs eventArgs) {	
    }
    
    void HUDController_CameraToggleButtonSelected (object sender, System.EventArgs eventArgs)  {		
		_gameController.ToggleCameraView();		
	}
	
	/// <summary>
	/// Pausing stops the local game and hides the HUD. In multiplayer the pause is also sent over
	/// the network. Here only the first ShowForMultiPlayer argument depends on the role, true for
	/// the server; the network-driven pause handlers pass false for the later arguments instead.
	/// </summary>
	void HUDController_PauseButtonSelected (object sender, System.EventArgs eventArgs) {
		_gameController.PauseGame();	
		_hudController.SetActiveHUDGUI(false);	
		if (!_appController.IsMultiplayer) {				
			_gamePauseController.Show();
		} else {			
			_multiplayerGameManager.PauseGame();			
			if (_appController.MultiplayerNodeType == MultiplayerNodeType.Server) {
				_gamePauseController.ShowForMultiPlayer(true, true, true);
			} else {
				_gamePauseController.ShowForMultiPlayer(false, true, true);
			}			
		}
	}	
	
	/// <summary>
	/// A use is charged when it starts, so one still running when the race ends is paid for too. Only
	/// the four listed powerups lower a stored count.
	/// </summary>
	void HUDController_PowerupActivated (object sender, PowerupEventArgs eventArgs) {
		switch(eventArgs.Powerup) {
			case PowerupType.StickyWheels:
				_gameController.GameState.Player.StickyWheelsPowerupCount--;
				break;
			case PowerupType.SpeedBoost:
				_gameController.GameState.Player.SpeedBoostPowerupCount--;
				break;
			case PowerupType.PointDoubler:
				_gameController.GameState.Player.PointDoublerPowerupCount--;
				break;
			case PowerupType.SuperStrength:
				_gameController.GameState.Player.SuperStrengthPowerupCount--;
				break;				
		}
		// The game controller is asked to activate the powerup for every type, including types
		// that have no stored count above.
		_gameController.ActivatePowerup(eventArgs.Powerup);
	}
	
	/// <summary>
	/// Sent by the HUD when a powerup runs out; it reverses the effect that ActivatePowerup
	/// applied.
	/// </summary>
	void HUDController_PowerupExhausted (object sender, PowerupEventArgs eventArgs) {
		_gameController.DeactivatePowerup(eventArgs.Powerup);
	}

	void GameOverController_MenuSelected (object sender, System.EventArgs eventArgs) {		
		SceneNavigationEventArgs navigationEventArgs = new SceneNavigationEventArgs();		
		switch(_gameController.GameState.Track.TrackType) {
		case TrackType.FarmersField:
			navigationEventArgs.DismissedScene = Scene.GameScene;
			break;
		case TrackType.CountryRoad:
			navigationEventArgs.DismissedScene = Scene.CountryRoadScene;
			break;
		}	
		navigationEventArgs.ScreenToDisplay = ScreenItem.NotApplicable;
		OnSceneDismissed(navigationEventArgs);
	}
	
	/// <summary>
	/// Unlike the other exit handlers, this one always names GameScene, whatever the track is.
	/// </summary>
	void TimeoutController_MenuSelected (object sender, System.EventArgs eventArgs) {		
		SceneNavigationEventArgs navigationEventArgs = new SceneNavigationEventArgs();		
		navigationEventArgs.DismissedScene = Scene.GameScene;
		navigationEventArgs.ScreenToDisplay = ScreenItem.NotApplicable;
		OnSceneDismissed(navigationEventArgs);
	}
	
	/// <summary>
	/// Hands a fixed store address to Application.OpenURL, which leaves the game for the system
	/// browser or store.
	/// </summary>
	void TimeoutController_PurchaseFullVersionSelected (object sender, System.EventArgs eventArgs) {
		Application.OpenURL("http://www.game-store.example"); 
	}
		
	void GameOverController_LeaderBoardSelected (object sender, System.EventArgs eventArgs) {		
		SceneNavigationEventArgs navigationEventArgs = new SceneNavigationEventArgs();		
		switch(_gameController.GameState.Track.TrackType) {
		case TrackType.FarmersField:
			navigationEventArgs.DismissedScene = Scene.GameScene;
			break;
		case TrackType.CountryRoad:
			navigationEventArgs.DismissedScene = Scene.CountryRoadScene;
			break;
		}	
		// The same track-to-scene mapping as the other exits, but it asks for the leaderboard
		// screen next instead of NotApplicable.
		navigationEventArgs.ScreenToDisplay = ScreenItem.LeaderBoard;		
		OnSceneDismissed(navigationEventArgs);
	}
	
	/// <summary>
	/// The HUD is hidden before the game over screen is shown. The ads placed for this race then
	/// have their display time recorded.
	/// </summary>
	void GameController_GameOver (object sender, System.EventArgs eventArgs) {		
		_hudController.HideHUD();		
		_gameOverController.ShowGameoverScreen(_gameController.GameState);
		UpdateAdDisplayTime();
	}
	
	/// <summary>
	/// Clears the wrong-way flag and stops sound effects, so neither carries over into the timeout
	/// screen.
	/// </summary>
	void  GameController_Timeout (object sender, System.EventArgs eventArgs) {		
		_gameController.GameState.IsPlayerHeadingWrongWay = false;
		_audioController.StopSFXAudio();
		_hudController.HideHUD();		
		_timeoutController.ShowTimeoutScreen();
	}
	
	/// <summary>
	/// In multiplayer only the reset request is sent here. The local reset happens when
	/// Server_ResetGame or Client_ResetGame arrives. Single-player restarts at once and goes
	/// straight to the countdown, skipping the instructions.
	/// </summary>
	void RestartGameSelected (object sender, System.EventArgs eventArgs) {		
		_hudController.HideHUD();
		if (_appController.IsMultiplayer) {
			_multiplayerGameManager.ResetGame();
		} else {
			_gameController.RestartGame();
			_infoDisplayController.StartCountDown();	
		}
	}
	
	void MultiPlayerResultsController_MenuSelected(object sender, System.EventArgs eventArgs) {		
		if (_appController.IsMultiplayer) {
			UnregisterMultiplayerEventHandlers();
			if (_appController.MultiplayerNodeType == MultiplayerNodeType.Client) {
				_appController.DisconnectFromServer();
			} else {
				_appController.StopServer();
			}				
		}
		SceneNavigationEventArgs navigationEventArgs = new SceneNavigationEventArgs();		
		switch(_gameController.GameState.Track.TrackType) {
		case TrackType.FarmersField:
			navigationEventArgs.DismissedScene = Scene.GameScene;
			break;
		case TrackType.CountryRoad:
			navigationEventArgs.DismissedScene = Scene.CountryRoadScene;
			break;
		}	
		navigationEventArgs.ScreenToDisplay = ScreenItem.NotApplicable;
		OnSceneDismissed(navigationEventArgs);
	}
	
	void MultiPlayerResultsController_RaceAgainSelected(object sender, System.EventArgs eventArgs) {		
		_multiplayerGameManager.ResetGame();														
	}
		
	/// <summary>
	/// The server-side start signal closes the waiting-for-players alert and begins the same
	/// countdown used in single-player.
	/// </summary>
	void Server_StartGame(object sender, System.EventArgs eventArgs) {
		GameMessageController.DissmissAlertScreen();			
		_infoDisplayController.StartCountDown();		
	}
	
	void Server_ConnectionDisconnected(object sender, System.EventArgs eventArgs) {
		// Context must be set before the alert appears so that its dismissal is recognised and the
		// scene is torn down.
		GameMessageController.Context="DISCONNECT";
		GameMessageController.BringInAlertScreen("Error", "Network failure. You will need to restart the race.", MessageDialogType.Ok);			
		_gameController.PauseGame();
	}
	
	void Server_PlayerDisconnected(object sender, System.EventArgs eventArgs) {
		GameMessageController.Context="DISCONNECT";
		GameMessageController.BringInAlertScreen("Error", "A Player has left the game. This game will be aborted.", MessageDialogType.Ok);			
		_gameController.PauseGame();
	}	
	
	/// <summary>
	/// The pause was triggered by another node, so the game is paused locally without sending a
	/// pause of its own. The body matches Client_GamePaused, and both branch on the local node
	/// type.
	/// </summary>
	void Server_GamePaused(object sender, System.EventArgs eventArgs) {
		
		_gameController.PauseGame();
		_hudController.SetActiveHUDGUI(false);	
		_hudController.HideWrongWay();
		
		if (_appController.MultiplayerNodeType == MultiplayerNodeType.Server) {
			_gamePauseController.ShowForMultiPlayer(true, true, false);
		} else {
			_gamePauseController.ShowForMultiPlayer(false, false, false);
		}						
	}
	
	/// <summary>
	/// Network resume: the HUD returns, any pause or settings screen is closed, then the game
	/// continues.
	/// </summary>
	void Server_GameResumed(object sender, System.EventArgs eventArgs) {
		_hudController.SetActiveHUDGUI(true);
		DismissPauseScreen();
		_gameController.ResumeGame();	
	}		
	
	void Server_ResetGame(object sender, System.EventArgs eventArgs) {		
		if (_gamePauseController.IsVisible) {
			DismissPauseScreen();
		}
		// Local race state is reset before readiness is reported, so the manager only counts this
		// node once it can start again.
		_gameController.ResetMultiplayerGame();
	    _multiplayerGameManager.ReadyForGame();
	}	
	
	void Server_RaceResultsReceived(object sender, RaceResultsEventArgs args) {		
		ShowRaceResults(args.RaceResults);
	}	
	
	void Client_StartGame(object sender, System.EventArgs eventArgs) {			
		GameMessageController.DissmissAlertScreen();			
		_infoDisplayController.StartCountDown();		
	}
	
	void Client_ConnectionDisconnected(object sender, System.EventArgs eventArgs) {
		GameMessageController.Context="DISCONNECT";
		GameMessageController.BringInAlertScreen("Error", "Network failure. This game will be aborted.", MessageDialogType.Ok);			
		_gameController.PauseGame();
	}
	
	void Client_PlayerDisconnected(object sender, System.EventArgs eventArgs) {
		GameMessageController.Context="DISCONNECT";
		GameMessageController.BringInAlertScreen("Error", "A Player has left the game. This game will be aborted.", MessageDialogType.Ok);			
		_gameController.PauseGame();
	}
	
	void Client_GamePaused(object sender, System.EventArgs eventArgs) {
		
		_gameController.PauseGame();
		_hudController.SetActiveHUDGUI(false);	
		_hudController.HideWrongWay();
				
		if (_appController.MultiplayerNodeType == MultiplayerNodeType.Server) {
			_gamePauseController.ShowForMultiPlayer(true, true, false);
		} else {
			_gamePauseController.ShowForMultiPlayer(false, false, false);
		}						
	}
	
	void Client_GameResumed(object sender, System.EventArgs eventArgs) {
		_hudController.SetActiveHUDGUI(true);
		DismissPauseScreen();
		_gameController.ResumeGame();	
	}
	
	/// <summary>
	/// The client reset also closes an open results screen, so a race-again request made from the
	/// results screen returns the client to the starting state.
	/// </summary>
	void Client_ResetGame(object sender, System.EventArgs eventArgs) {		
		if (_gamePauseController.IsVisible) {
			DismissPauseScreen();
		}
		if (_multiPlayerResultsController.IsVisible) {
			_multiPlayerResultsController.HideResults();
		}
		_gameController.ResetMultiplayerGame();		
	    _multiplayerGameManager.ReadyForGame();
	}	
	
	void Client_RaceResultsReceived(object sender, RaceResultsEventArgs args) {		
		ShowRaceResults(args.RaceResults);
	}
	
	/// <summary>
	/// The entry whose PlayerId matches this node's player is located; if there is none, nothing
	/// happens. When results arrive again, for example as each player finishes, the first matching
	/// call shows the results screen and later calls only refresh the list and selection.
	/// </summary>
	void ShowRaceResults(List<MultiplayerRaceResultEntry> raceResults) {
	    int entryCount = raceResults.Count;
		string currentPlayerId = _multiplayerGameManager.ClientMetadata.PlayerId;		
		for (int i = 0; i < entryCount; i++) {
			if (raceResults[i].PlayerId == currentPlayerId) {					
				// A player who has not finished yet is stopped, so their vehicle does not keep
				// racing behind the results screen.
				if (!_gameController.PlayerNetworkVehicleController.IsRaceCompleted) {
					_gameController.StopPlayerVehicleInMultiplayerMode();
				}				
				if (!_multiPlayerResultsController.IsVisible) {
					_hudController.HideHUD();																	
					_multiPlayerResultsController.ShowResults();
				}
				_multiPlayerResultsController.MultiPlayerResults = raceResults;
			    // The selection follows the local player's RacePosition, so finishing second
			    // selects the index for position 2.
			    _multiPlayerResultsController.SetSelectedIndex(raceResults[i].RacePosition);
				_multiPlayerResultsController.UpdateRaceResults();
				break;
			}
		}
	}
	
	/// <summary>
	/// Closes whichever of the pause and settings screens is open, because settings can be opened
	/// on top of the pause menu.
	/// </summary>
	void DismissPauseScreen () {		
		if (_gamePauseController.IsVisible) {
			_gamePauseController.Hide();
		}
		if (_settingsController.IsVisible) {
			_settingsController.DismissSettings();
		}
	}
	
	/// <summary>
	/// Places ads for the current track. The track's ad container is hidden first, then each active
	/// ad's image is loaded into a new texture. That texture is set on every plane for the ad's
	/// location, and those planes are switched on. Locations not listed are skipped; if two ads
	/// share a location, the later one's texture ends up on the planes. A null ad list returns
	/// early and leaves _advertisementIds unchanged.
	/// </summary>
	void DisplayAd () {		
		switch (_appController.CurrentTrack.TrackType) {
		case TrackType.FarmersField:
			FarmersFieldAddGameObject.SetActiveRecursively(false);
			Advertisement[] ffadverts = _advertisementManager.GetActiveAdvertisements(GameLevel.FARMERSFIELD);					
			if (ffadverts == null) {
				return;
			}
			int ffadvertCount = ffadverts.Length;
			_advertisementIds = new long[ffadvertCount];
			if (ffadvertCount > 0) {
 				for (int i = 0; i < ffadvertCount; i++) {
					_advertisementIds[i] = ffadverts[i].AdvertisementId;
					switch (ffadverts[i].Location) {
					case "BARN":					
						// The 4x4 size is only a starting size; LoadImage replaces the texture's
						// contents and size with those of the decoded image.
						Texture2D barnImage = new Texture2D(4, 4, TextureFormat.ETC_RGB4,false);					
						barnImage.LoadImage(ffadverts[i].ImageData);
						
						for (int j =0; j < FarmersFieldBarnAddPlanes.Length; j++) {							
							FarmersFieldBarnAddPlanes[j].active = true;
							// Setting sharedMaterial changes the material itself, so every
							// renderer using that material shows this image, not only these
							// planes.
							FarmersFieldBarnAddPlanes[j].renderer.sharedMaterial.mainTexture = barnImage;	
						}						
						break;
					case "CYRORIXBOARD":						
						Texture2D cyrorixBoardImage = new Texture2D(4, 4, TextureFormat.ETC_RGB4,false);					
						cyrorixBoardImage.LoadImage(ffadverts[i].ImageData);						
						
						for (int j =0; j < FarmersFieldCyrorixBoardAddPlanes.Length; j++) {							
							FarmersFieldCyrorixBoardAddPlanes[j].active = true;
							FarmersFieldCyrorixBoardAddPlanes[j].renderer.sharedMaterial.mainTexture = cyrorixBoardImage;	
						}					
						break;	
					case "WATERTANK":						
						Texture2D waterTankImage = new Texture2D(4, 4, TextureFormat.ETC_RGB4,false);					
						waterTankImage.LoadImage(ffadverts[i].ImageData); 						
						
						for (int j =0; j < FarmersFieldWaterTankAddPlanes.Length; j++) {							
							FarmersFieldWaterTankAddPlanes[j].active = true;
							FarmersFieldWaterTankAddPlanes[j].renderer.sharedMaterial.mainTexture = waterTankImage;	
						}					
						break;
					}
				} 				
			}
			break;
		case TrackType.CountryRoad:
			CountryRoadAddGameObject.SetActiveRecursively(false);
			Advertisement[] cradverts = _advertisementManager.GetActiveAdvertisements(GameLevel.COUNTRYROAD);					
			if (cradverts == null) {
				return;
			}
			int cradvertCount = cradverts.Length;
			// Sized to every active ad, so ids are stored even for ads whose location matches no
			// case below.
			_advertisementIds = new long[cradvertCount];
			if (cradvertCount > 0) {
 				for (int i = 0; i < cradvertCount; i++) {
					_advertisementIds[i] = cradverts[i].AdvertisementId;
					switch (cradverts[i].Location) {
					case "BILLBOARD":												
						Texture2D billBoardImage = new Texture2D(4, 4, TextureFormat.ETC_RGB4,false);					
						billBoardImage.LoadImage(cradverts[i].ImageData);												
						for (int j =0; j < CountryRoadBillBoardAddPlanes.Length; j++) {							
							CountryRoadBillBoardAddPlanes[j].active = true;
							CountryRoadBillBoardAddPlanes[j].renderer.sharedMaterial.mainTexture = billBoardImage;	
						}						
						break;
					case "CYRORIXBOARD":						
						Texture2D cyrorixBoardImage = new Texture2D(4, 4, TextureFormat.ETC_RGB4,false);					
						cyrorixBoardImage.LoadImage(cradverts[i].ImageData);						
						
						for (int j =0; j < CountryRoadCyrorixBoardAddPlanes.Length; j++) {							
							CountryRoadCyrorixBoardAddPlanes[j].active = true;
							CountryRoadCyrorixBoardAddPlanes[j].renderer.sharedMaterial.mainTexture = cyrorixBoardImage;	
						}					
						break;						
					case "WATERTANK":						
						Texture2D waterTankImage = new Texture2D(4, 4, TextureFormat.ETC_RGB4,false);					
						waterTankImage.LoadImage(cradverts[i].ImageData); 						
						
						for (int j =0; j < CountryRoadWaterTankAddPlanes.Length; j++) {							
							CountryRoadWaterTankAddPlanes[j].active = true;
							CountryRoadWaterTankAddPlanes[j].renderer.sharedMaterial.mainTexture = waterTankImage;	
						}					
						break;		
					case "BILLBOARDTRIS":												
						Texture2D billBoardTrisImage = new Texture2D(4, 4, TextureFormat.ETC_RGB4,false);					
						billBoardTrisImage.LoadImage(cradverts[i].ImageData);												
						for (int j =0; j < CountryRoadFBillBoardTrisAddPlanes.Length; j++) {							
							CountryRoadFBillBoardTrisAddPlanes[j].active = true;
							CountryRoadFBillBoardTrisAddPlanes[j].renderer.sharedMaterial.mainTexture = billBoardTrisImage;	
						}						
						break;	
					}
				} 				
			}
			break;
		}
	}
	
	/// <summary>
	/// Persists display times only when DisplayAd stored at least one id.
	/// </summary>
	void UpdateAdDisplayTime () {
		if (_advertisementIds != null && _advertisementIds.Length > 0) {
			PersistenceManager.UpdateAdvertisementDisplayTime(_advertisementIds);
		}			
	}
	
	/// <summary>
	/// Removes both the client and the server handler sets whatever this node's role is; in C#
	/// removing a handler that was never added does nothing. The GameController's own multiplayer
	/// handlers are removed first.
	/// </summary>
	void UnregisterMultiplayerEventHandlers () {		
		if (_gameController != null) {
			_gameController.UnregisterMultiplayerEventHandlers();
		}		
		if (_multiplayerGameManager != null) {
			_multiplayerGameManager.Client_StartGame -= Client_StartGame;
			_multiplayerGameManager.Client_ConnectionDisconnected -= Client_ConnectionDisconnected;
			_multiplayerGameManager.Client_PlayerDisconnected -= Client_PlayerDisconnected;
			_multiplayerGameManager.Client_GamePaused -= Client_GamePaused;
			_multiplayerGameManager.Client_GameResumed -= Client_GameResumed;
			_multiplayerGameManager.Client_RaceResultsReceived -= Client_RaceResultsReceived;
			_multiplayerGameManager.Client_ResetGame -= Client_ResetGame;

			_multiplayerGameManager.Server_StartGame -= Server_StartGame;
			_multiplayerGameManager.Server_ConnectionDisconnected -= Server_ConnectionDisconnected;
			_multiplayerGameManager.Server_PlayerDisconnected -= Server_PlayerDisconnected;	
			_multiplayerGameManager.Server_GamePaused -= Server_GamePaused;
			_multiplayerGameManager.Server_GameResumed -= Server_GameResumed;						
			_multiplayerGameManager.Server_RaceResultsReceived -= Server_RaceResultsReceived;
			_multiplayerGameManager.Server_ResetGame -= Server_ResetGame;
		}
	}
	
}
