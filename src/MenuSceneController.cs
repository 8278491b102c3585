/*
 * Drives the menu scene by finding each screen controller in Start, subscribing to their dismissal
 * and selection events, and playing the opening tractor tween before showing the main menu or the
 * leaderboard. Navigation is hub-and-spoke: every screen raises ScreenDismissed with a from/to
 * pair, and HandleScreenDismissed picks the next screen, often after a camera tween and a
 * half-second wait run as coroutines. Choices made on the screens, such as vehicle, track, player
 * count, host or client and player id, are written into the shared AppController and saved through
 * PersistenceManager. Menu ads are loaded onto barn planes, and their ids are reported for
 * display-time tracking when the scene is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Each private controller below is resolved once in Start with FindObjectOfType, so the scene must
/// hold an instance of each before this component starts; the handlers use them without further
/// lookups or null checks.
/// </summary>
public class MenuSceneController : MonoBehaviour {

	public GameObject TractorGameObject;
    public GameObject MainCamera;
    public GameObject MainMenuGUI;
    public GameObject MenuPanelGameObject;
	public GameObject LogoGameObject;
	public GameObject RaceMenuItemGameObject;
	public GameObject SettingsMenuItemGameObject;
	public GameObject StatsMenuItemGameObject;
	public GameObject HelpMenuItemGameObject;
	public AudioSource MenuSFXAudio;

    private VehicleSelectionController _vehicleScreenController;
	private TrackSelectionController _trackScreenController;
	private HelpController _helpController;
	private LeaderBoardController _leaderBoardController;
	private PlayerLoginController _playerLoginController;
	private PlayerRegistrationController _playerRegistrationController;
	private SettingsController _settingsController;
	private MenuController _menuController;
	private AppController _appController;
	private AudioController _audioController;
	private GameMessageController _gameMessageController;
	private MessageMiniViewController _messageMiniViewController;
	private MessageController _messageController;
	private MultiplayerNodeTypeSelectionController _multiplayerNodeTypeSelectionController;
	private ServerSelectionController _serverSelectionController;
	private ManualServerSelectionController _manualServerSelectionController;
	private ConnectedPlayersController _connectedPlayersController;
    /// <summary>
    /// Hidden at the start of DisplayAds; nothing in this class shows it again.
    /// </summary>
    public GameObject MenuAddGameObject;
    /// <summary>
    /// Every BARN ad is applied to every plane in this array, so with several BARN ads the planes
    /// end up showing the last one.
    /// </summary>
    public GameObject[] MenuBarnAddPlanes;
    /// <summary>
    /// Starts as an empty array rather than null, so the Length checks in HandleScreenDismissed and
    /// UpdateAdDisplayTime work before any ads are loaded.
    /// </summary>
    private Advertisement[] _advertisement = new Advertisement[0];
    private AdvertisementManager _advertisementManager;

	/// <summary>
	/// These tweens stay null until InitializeiTweenEvents runs in Start, so nothing may play them
	/// earlier.
	/// </summary>
	private iTweenEvent _tractorBringInAnimation;
	private iTweenEvent _rotateCameraToRightAnimation;
	private iTweenEvent _moveCameraToRightAnimation;
	private iTweenEvent _rotateCameraToLeftAnimation;
	private iTweenEvent _rotateCameraToMainMenuAnimation;
	private iTweenEvent _moveCameraToMainMenuAnimation;
	
	public event SceneDismissedDelegate SceneDismissed;
	/// <summary>
	/// Saves the player only when a listener is attached, and does so before raising the event, so
	/// the data is stored before listeners act on the scene change; the ad display-time update runs
	/// whether or not anyone is listening.
	/// </summary>
	private void OnSceneDismissed(SceneNavigationEventArgs eventArgs){
		if(SceneDismissed != null){
			PersistenceManager.SavePlayerData(_appController.CurrentPlayer);
			SceneDismissed(this,eventArgs);
		}
        // Reads _advertisement, which stays empty until DisplayAds has run.
        UpdateAdDisplayTime();
	}


	// Use this for initialization
	void Start () {
		// AppController is resolved first because later lines hand its CurrentPlayer and
		// GameSettings to the screen controllers.
		_appController = (AppController)FindObjectOfType (typeof(AppController));
		_audioController = (AudioController)FindObjectOfType (typeof(AudioController));
		// Menu sound effects play through this scene's AudioSource by assigning it to the shared
		// audio controller.
		_audioController.UIAudio = MenuSFXAudio;
		_vehicleScreenController = (VehicleSelectionController)FindObjectOfType (typeof(VehicleSelectionController));
		_vehicleScreenController.ScreenDismissed += new ScreenDismissedDelegate(HandleScreenDismissed);
		_vehicleScreenController.VehicleSelected += new VehicleSelectedDelegate(VehicleSelectionController_VehicleSelected);
		_vehicleScreenController.PlayerData = _appController.CurrentPlayer;
		_helpController = (HelpController)FindObjectOfType (typeof(HelpController));
		_helpController.ScreenDismissed += new ScreenDismissedDelegate(HandleScreenDismissed);
		_leaderBoardController = (LeaderBoardController)FindObjectOfType (typeof(LeaderBoardController));
		_leaderBoardController.ScreenDismissed += new ScreenDismissedDelegate(HandleScreenDismissed);	
		_leaderBoardController.PlayerData = _appController.CurrentPlayer;
		_playerLoginController = (PlayerLoginController)FindObjectOfType (typeof(PlayerLoginController));
		_playerLoginController.ScreenDismissed += new ScreenDismissedDelegate(HandleScreenDismissed);	
		_playerLoginController.PlayerAuthenticated += new PlayerAuthenticatedDelegate(PlayerLoginController_PlayerAuthenticated);
		_playerLoginController.PlayerData = _appController.CurrentPlayer;

		_playerRegistrationController = (PlayerRegistrationController)FindObjectOfType (typeof(PlayerRegistrationController));
		_playerRegistrationController.ScreenDismissed += new ScreenDismissedDelegate(HandleScreenDismissed);
		_playerRegistrationController.PlayerRegistered += new PlayerRegisteredDelegate(PlayerRegistrationController_PlayerRegistered);
		_playerRegistrationController.PlayerProfileUpdated += new PlayerRegisteredDelegate(PlayerRegistrationController_PlayerProfileUpdated);
		_playerRegistrationController.PlayerData = _appController.CurrentPlayer;
		_trackScreenController = (TrackSelectionController)FindObjectOfType (typeof(TrackSelectionController));
		_trackScreenController.ScreenDismissed += new ScreenDissmissedDelegate(HandleScreenDismissed);
		_trackScreenController.TrackSelected += new TrackSelectedDelegate(TrackSelectionController_TrackSelected);
		_trackScreenController.MaxPlayerCountSelected += new MaxPlayerCountSelectedDelegate(TrackSelectionController_MaxPlayerCountSelected);
		_settingsController = (SettingsController)FindObjectOfType (typeof(SettingsController));
		_settingsController.ScreenDismissed += new ScreenDismissedDelegate(HandleScreenDismissed);	
		_settingsController.GameSettings = _appController.GameSettings;
		_menuController = (MenuController)FindObjectOfType (typeof(MenuController));
		// Main menu choices arrive here and are routed to HandleSelectedMenuItem; every other
		// screen reports back through HandleScreenDismissed.
		_menuController.MenuItemSelected += new MenuItemSelectedDelegate (HandleSelectedMenuItem);
		_gameMessageController = (GameMessageController)FindObjectOfType (typeof(GameMessageController));
		_messageMiniViewController = (MessageMiniViewController)FindObjectOfType (typeof(MessageMiniViewController));
		_messageMiniViewController.MessageButtonSelected += new MessageButtonSelectedDelegate (MessageMiniViewController_MessageButtonSelected);
		_messageController = (MessageController)FindObjectOfType (typeof(MessageController));
		_messageController.MessageScreenDismissed += new MessageScreenDismissedDelegate(MessageController_MessageScreenDismissed);
		_multiplayerNodeTypeSelectionController = (MultiplayerNodeTypeSelectionController)FindObjectOfType (typeof(MultiplayerNodeTypeSelectionController));
		_multiplayerNodeTypeSelectionController.ScreenDismissed += new ScreenDismissedDelegate(HandleScreenDismissed);
		_multiplayerNodeTypeSelectionController.HostTypeSelected += new MultiplayerHostTypeSelectedDelegate(MultiplayerNodeTypeSelectionController_HostTypeSelected);
		_multiplayerNodeTypeSelectionController.ClientTypeSelected += new MultiplayerClientTypeSelectedDelegate(MultiplayerNodeTypeSelectionController_ClientTypeSelected);
		_serverSelectionController = (ServerSelectionController)FindObjectOfType (typeof(ServerSelectionController));
		_serverSelectionController.ScreenDismissed += new ScreenDismissedDelegate(HandleScreenDismissed);
		_manualServerSelectionController = (ManualServerSelectionController)FindObjectOfType (typeof(ManualServerSelectionController));
		_manualServerSelectionController.ScreenDismissed += new ScreenDismissedDelegate(HandleScreenDismissed);
		_connectedPlayersController = (ConnectedPlayersController)FindObjectOfType (typeof(ConnectedPlayersController));
		_connectedPlayersController.ScreenDismissed += new ScreenDismissedDelegate(HandleScreenDismissed);

        _advertisementManager = (AdvertisementManager)FindObjectOfType(typeof(AdvertisementManager));
        
		// Must run before LoadMenuScene starts, because that coroutine plays the tractor tween on
		// its first step.
		InitializeiTweenEvents();

		StartCoroutine ("LoadMenuScene");
		
	}


	/// <summary>
	/// Plays the tractor tween and waits 0.5 s, then either opens the leaderboard when
	/// AppController.ScreenToDisplay requests it, or brings in the main menu, prompts for an email
	/// when one is needed, and schedules the mini message view. DisplayAds runs at the end, about
	/// 0.5 s after Start, or about 2.5 s when the email prompt waits.
	/// </summary>
	IEnumerator LoadMenuScene(){
		_tractorBringInAnimation.Play ();
		yield return new WaitForSeconds (0.5f);
		if (_appController.ScreenToDisplay == ScreenItem.LeaderBoard) {
			StartCoroutine (HandleMainMenuItemSelection (MainMenuItem.LeaderBoard));
		}else{
			//Bring in main menu screen as default.
			_menuController.BringInMainMenu ();
			// The 2 s wait holds up the rest of this coroutine, including DisplayAds below.
			if(PersistenceManager.UserNeedsToProvideEmail()){
                yield return new WaitForSeconds(2f);
                PromptUserEmail();
			}
			// Started as its own coroutine so its 2.5 s delay does not hold up DisplayAds.
			StartCoroutine(ShowMessageMiniView(ScreenItem.MainMenu));
		}
		// Ads are loaded last, so _advertisement stays empty for about the first half second or
		// more.
		DisplayAds ();
	}
	
	/// <summary>
	/// Looks up iTween events by name on the tractor and on the camera; each name must match an
	/// event set up on that object.
	/// </summary>
	void InitializeiTweenEvents(){
		_tractorBringInAnimation = iTweenEvent.GetEvent (TractorGameObject, "TractorBringIn");
		_rotateCameraToRightAnimation = iTweenEvent.GetEvent (MainCamera, "RotateToRight");
		_moveCameraToRightAnimation = iTweenEvent.GetEvent (MainCamera, "MoveToRight");
		_rotateCameraToLeftAnimation = iTweenEvent.GetEvent (MainCamera, "RotateToLeft");
		_rotateCameraToMainMenuAnimation = iTweenEvent.GetEvent (MainCamera, "RotateToMainMenu");
		_moveCameraToMainMenuAnimation = iTweenEvent.GetEvent (MainCamera, "MoveToMainMenu");
	}
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Race and Multiplayer set IsMultiplayer before the screen change starts, so later screens
	/// read the right mode; the other items leave the flag as it is, and unlisted values are
	/// ignored.
	/// </summary>
	private void HandleSelectedMenuItem(object sender, MenuItemSelectedEventArgs eventArgs){
		switch(eventArgs.MainMenuItem){
		case MainMenuItem.Race:
			_appController.IsMultiplayer = false;
			StartCoroutine(HandleMainMenuItemSelection(MainMenuItem.Race));
			break;
		case MainMenuItem.LeaderBoard:
			StartCoroutine(HandleMainMenuItemSelection(MainMenuItem.LeaderBoard));
			break;
		case MainMenuItem.Options:
			StartCoroutine(HandleMainMenuItemSelection(MainMenuItem.Options));
			break;
		case MainMenuItem.Help:
			StartCoroutine(HandleMainMenuItemSelection(MainMenuItem.Help));
			break;
		case MainMenuItem.Multiplayer:
			_appController.IsMultiplayer = true;
			StartCoroutine(HandleMainMenuItemSelection(MainMenuItem.Multiplayer));
			break;
		}
	}

	/// <summary>
	/// Race starts the mini message view for vehicle selection, and every other item hides it. Each
	/// case then plays its camera tween and waits 0.5 s so the screen enters after the camera has
	/// turned: Race and Multiplayer turn right, the others rotate left.
	/// </summary>
	private IEnumerator HandleMainMenuItemSelection(MainMenuItem selectedMenuItem){

		if (selectedMenuItem == MainMenuItem.Race) {
			StartCoroutine (ShowMessageMiniView (ScreenItem.VehicleSelection));
		} else {
			_messageMiniViewController.HideMessageView();
		}


        switch(selectedMenuItem){
	        case MainMenuItem.Race:
				_rotateCameraToRightAnimation.Play();
				_moveCameraToRightAnimation.Play();
		        yield return new WaitForSeconds(0.5f);
                _vehicleScreenController.BringInVehicleSelectionScreen(false,false);
	        break;
	        
			case MainMenuItem.Options:
				_rotateCameraToLeftAnimation.Play();
				yield return new WaitForSeconds(0.5f);
				// An empty Id means the player has neither registered nor logged in; the register
				// and login handlers below are what set it.
				if(_appController.CurrentPlayer.Id == Guid.Empty){
					_settingsController.BringInSettings (false);
				}else{
					_settingsController.BringInSettings (true);
				}
				
		        break;

        	case MainMenuItem.LeaderBoard:
				_rotateCameraToLeftAnimation.Play();
				yield return new WaitForSeconds(0.5f);
				// With no id, the login screen comes first;
				// PlayerLoginController_PlayerAuthenticated opens the leaderboard once login
				// succeeds.
				if(Guid.Empty == _appController.CurrentPlayer.Id){
					_playerLoginController.BringInLoginScreen();
				}else{
					_leaderBoardController.BringInLeaderBoard ();
				}
		        break;

	        case MainMenuItem.Help:
				_rotateCameraToLeftAnimation.Play();
				yield return new WaitForSeconds(0.5f);
				_helpController.BringInHelp ();
		        break;
	        case MainMenuItem.Multiplayer:
				_rotateCameraToRightAnimation.Play();
				_moveCameraToRightAnimation.Play();
		        yield return new WaitForSeconds(0.5f);
				_multiplayerNodeTypeSelectionController.BringInMultiplayerNodeTypeSelectionMenu();
		        break;
        }
	}


	/// <summary>
	/// The chosen vehicle sits on the current player and is saved along with it when
	/// OnSceneDismissed saves player data.
	/// </summary>
	private void VehicleSelectionController_VehicleSelected(object sender,VehicleSelectionEventArgs eventArgs){
		_appController.CurrentPlayer.CurrentVehicle = eventArgs.SelectedVehicle;
	}

	private void TrackSelectionController_TrackSelected(object sender,TrackSelectionEventArgs eventArgs){
		_appController.CurrentTrack = eventArgs.SelectedTrack;
	}

	/// <summary>
	/// Both values are kept on AppController for the race scene; this controller only reads
	/// MaxPlayerCount back when reopening the track screen.
	/// </summary>
	private void TrackSelectionController_MaxPlayerCountSelected(object sender,MultiplayerCountEventArgs eventArgs){
		_appController.MaxPlayerCount = eventArgs.MaxPlayerCount;
		_appController.IncludeAIInMultiplayer = eventArgs.IncludeAI;

	}
	
	/// <summary>
	/// Hides the mini view at once, waits a per-screen delay (0.75 s for vehicle selection, 0.5 s
	/// for track selection, 2.5 s for the main menu) and then shows it for that screen. Other
	/// screens leave it hidden without waiting.
	/// </summary>
	private IEnumerator ShowMessageMiniView(ScreenItem screen){

		_messageMiniViewController.HideMessageView();
		bool showMessageView = false;
		switch(screen){

			case ScreenItem.VehicleSelection:
				showMessageView = true;
				yield return new WaitForSeconds(0.75f);
			break;
			case ScreenItem.TrackSelection:
				// Track selection shows the mini view only in single player: in multiplayer the
				// 0.5 s wait still runs, but nothing is shown.
				if(!_appController.IsMultiplayer){
					showMessageView = true;
				}
				yield return new WaitForSeconds(0.5f);
			break;

			case ScreenItem.MainMenu:
				showMessageView = true;
				yield return new WaitForSeconds(2.5f);
			break;
		
		}
		if(showMessageView){
			_messageMiniViewController.ShowMessageViewForScreen(screen);
		}
		
	}

	/// <summary>
	/// Central router for screen changes. The outer switch is on the screen that left and the inner
	/// one is on the requested target; any pair not listed only updates the mini message view.
	/// Returning to the main menu always reactivates MainMenuGUI and then starts
	/// BringInMainMenuWithCameraAnimation, which turns the camera back before the menu enters.
	/// </summary>
	private void HandleScreenDismissed(object sender, ScreenNavigationEventArgs eventArgs){

        // Loads the ads when none have been loaded yet, as for a dismiss arriving in the first
        // half second of the scene.
        if (_advertisement.Length == 0)
        {
            // While no ads are loaded, for example on a dismissal within the first half second or
            // when no ads are active, every dismissal fetches them again.
            DisplayAds();
        }
		// displays mini message view the current screen.
		StartCoroutine(ShowMessageMiniView(eventArgs.ToScreen));

		// Only a few source screens handle a MainMenu target; for example, ServerSelection and
		// ManualServerSelection have no path back to the main menu here.
		switch(eventArgs.FromScreen){

		case ScreenItem.HelpScreen:
			// Main menu item gui is deactivate when the main menu screen goes off the screen
			// (setting main menu item gui to be on)
			MainMenuGUI.SetActiveRecursively(true);
			// animates main camer to be in its original position
			StartCoroutine("BringInMainMenuWithCameraAnimation");
			
			break; // end of help screen.
			
		case ScreenItem.Settings:
			switch(eventArgs.ToScreen){
			
			case ScreenItem.MainMenu:
				MainMenuGUI.SetActiveRecursively(true);
				StartCoroutine("BringInMainMenuWithCameraAnimation");
			break;
			
			case ScreenItem.EditProfile:
				_playerRegistrationController.BringInRegistrationScreen(RegisterMode.Edit);
			break;
			
			}
		break; // end of settings screen.			
	
		case ScreenItem.LeaderBoard:
			switch(eventArgs.ToScreen){
				
			case ScreenItem.MainMenu:
				MainMenuGUI.SetActiveRecursively(true);
				StartCoroutine("BringInMainMenuWithCameraAnimation");
			break;
			
			case ScreenItem.Login:
				_playerLoginController.BringInLoginScreen();
			break;
			
			}
		break; // end of leaderboard screen.
			
		case ScreenItem.Register:	
			switch(eventArgs.ToScreen){
				
				case ScreenItem.MainMenu:
	                MainMenuGUI.SetActiveRecursively(true);
				StartCoroutine("BringInMainMenuWithCameraAnimation");
				break;
				
			case ScreenItem.LeaderBoard:
				_leaderBoardController.BringInLeaderBoard(); 
				break;
				
			}
		break; // end of register screen;
					
		case ScreenItem.VehicleSelection:
			switch(eventArgs.ToScreen){
				
				case ScreenItem.MainMenu:
	                MainMenuGUI.SetActiveRecursively(true);
				StartCoroutine("BringInMainMenuWithCameraAnimation");
				break;
		
				case ScreenItem.TrackSelection:
					if(_appController.IsMultiplayer){
						// In multiplayer the track screen always opens with a maximum of 2
						// players, replacing any earlier value.
						_appController.MaxPlayerCount = 2;
					}
					// The single-player call passes whatever MaxPlayerCount was last stored.
					_trackScreenController.BringInTrackScreen(_appController.IsMultiplayer,_appController.MaxPlayerCount);					
					break;
				case ScreenItem.MultiplayerNodeTypeSelection:
					_multiplayerNodeTypeSelectionController.BringInMultiplayerNodeTypeSelectionMenu();
					break;
				case ScreenItem.ServerSelection:
					_serverSelectionController.AppController = _appController;
					_serverSelectionController.BringInServerSelectionScreen();
				break;
			}
		break;//end of vehicle selection screen
					
		case ScreenItem.TrackSelection:
			switch(eventArgs.ToScreen){
				// NotApplicable means leaving the menu: the current track's type picks the next
				// scene, and any track type not listed leaves the menu scene in place.
				case ScreenItem.NotApplicable:
					switch(_appController.CurrentTrack.TrackType){
	                case TrackType.FarmersField:
	                    // The two cases differ only in SceneToLoad; both report MenuScene as the
	                    // dismissed scene.
	                    SceneNavigationEventArgs sceneNavigationEventArgs = new SceneNavigationEventArgs();
						sceneNavigationEventArgs.DismissedScene = Scene.MenuScene;
	                    sceneNavigationEventArgs.SceneToLoad = Scene.GameScene;
	                    OnSceneDismissed(sceneNavigationEventArgs);
	                    break;
	                case TrackType.CountryRoad:
						SceneNavigationEventArgs sceneNavigationEventArgs1 = new SceneNavigationEventArgs();
						sceneNavigationEventArgs1.DismissedScene = Scene.MenuScene;
	                    sceneNavigationEventArgs1.SceneToLoad = Scene.CountryRoadScene;
	                    OnSceneDismissed(sceneNavigationEventArgs1);
	                    break;
	                }
				break;
				

			case ScreenItem.VehicleSelection:
				// The host flag is set only when the node type is Server, which also resets
				// MaxPlayerCount to 2.
				bool isMultiplayer = false;
				bool isHost = false;
				if(_appController.IsMultiplayer){
					isMultiplayer = true;
				}

				if(MultiplayerNodeType.Server == _appController.MultiplayerNodeType){
					isHost = true;
					_appController.MaxPlayerCount = 2;
				}
				_vehicleScreenController.BringInVehicleSelectionScreen(isMultiplayer,isHost);
			break;

			case ScreenItem.ConnectedPlayersScreen:
				_connectedPlayersController.AppController = _appController;
				_connectedPlayersController.BringInConnectedPlayersScreen(true);
			break;
			}
		break;//end of track selection screen

		case ScreenItem.Login:
			switch(eventArgs.ToScreen){
			
			case ScreenItem.MainMenu:
				MainMenuGUI.SetActiveRecursively(true);
				StartCoroutine("BringInMainMenuWithCameraAnimation");
				break;
			
			case ScreenItem.Register:
				_playerRegistrationController.BringInRegistrationScreen(RegisterMode.Add);
				break;
			}
		break;//end of login screen.
			
		case ScreenItem.MultiplayerNodeTypeSelection:
			switch(eventArgs.ToScreen){
			case ScreenItem.MainMenu:
				// Going back to the main menu from this screen turns off multiplayer mode.
				_appController.IsMultiplayer = false;
				MainMenuGUI.SetActiveRecursively(true);
				StartCoroutine("BringInMainMenuWithCameraAnimation");
				break;
			case ScreenItem.VehicleSelection:
				// IsMultiplayer was set true on the line before, so isMultiplayerGame below is
				// always true; only the host flag depends on the node type.
				_appController.IsMultiplayer = true;
				bool isMultiplayerGame = false;
				bool isHostGame = false;
				if(_appController.IsMultiplayer){
					isMultiplayerGame = true;
				}
				
				if(MultiplayerNodeType.Server == _appController.MultiplayerNodeType){
					isHostGame = true;
				}
				_vehicleScreenController.BringInVehicleSelectionScreen(isMultiplayerGame,isHostGame);
				break;
			}
		break;//end of multiplayer node type selection screen.	
		
		case ScreenItem.ServerSelection:
			switch(eventArgs.ToScreen){
			case ScreenItem.VehicleSelection:
				bool isMultiplayerGame = false;
				bool isHostGame = false;
				if(_appController.IsMultiplayer){
					isMultiplayerGame = true;
				}
	
				if(MultiplayerNodeType.Server == _appController.MultiplayerNodeType){
					isHostGame = true;
				}
				_vehicleScreenController.BringInVehicleSelectionScreen(isMultiplayerGame,isHostGame);
				break;	
			case ScreenItem.ManualServerSelection:
				// The manual server screen opens only while the connected-players screen is
				// hidden, and the next case does the reverse, so at most one of the two is opened
				// from here.
				if(!_connectedPlayersController.IsVisible){
					_manualServerSelectionController.AppController = _appController;	
					_manualServerSelectionController.BringInManualServerSelectionScreen();	
				}
				break;
			case ScreenItem.ConnectedPlayersScreen:
				if(!_manualServerSelectionController.IsVisible){
					bool isConnectedPlayersHost = true;
					// Every node type other than Client is treated as host on the
					// connected-players screen.
					if(_appController.MultiplayerNodeType == MultiplayerNodeType.Client){
						isConnectedPlayersHost = false;
					}
					_connectedPlayersController.AppController = _appController;
					_connectedPlayersController.BringInConnectedPlayersScreen(isConnectedPlayersHost);
				}
				break;
			}
		break;//end of Server Selection screen.
		
		case ScreenItem.ManualServerSelection:
			switch(eventArgs.ToScreen){
				case ScreenItem.ServerSelection:
				
					_serverSelectionController.BringInServerSelectionScreen();
				break;
				case ScreenItem.ConnectedPlayersScreen:
				bool isConnectedPlayersHost = true;
				if(_appController.MultiplayerNodeType == MultiplayerNodeType.Client){
					isConnectedPlayersHost = false;
				}
				
				_connectedPlayersController.AppController = _appController;
				_connectedPlayersController.BringInConnectedPlayersScreen(isConnectedPlayersHost);
				break;
			}
		break;//end of Manual Server Selection screen.
			
		case ScreenItem.ConnectedPlayersScreen:
			switch(eventArgs.ToScreen){
				// Launches the race scene the same way track selection does, choosing the scene
				// from the current track type.
				case ScreenItem.NotApplicable:
					switch(_appController.CurrentTrack.TrackType){
	                case TrackType.FarmersField:
	                    SceneNavigationEventArgs sceneNavigationEventArgs = new SceneNavigationEventArgs();
						sceneNavigationEventArgs.DismissedScene = Scene.MenuScene;
	                    sceneNavigationEventArgs.SceneToLoad = Scene.GameScene;
	                    OnSceneDismissed(sceneNavigationEventArgs);
	                    break;
	                case TrackType.CountryRoad:
						SceneNavigationEventArgs sceneNavigationEventArgs1 = new SceneNavigationEventArgs();
						sceneNavigationEventArgs1.DismissedScene = Scene.MenuScene;
	                    sceneNavigationEventArgs1.SceneToLoad = Scene.CountryRoadScene;
	                    OnSceneDismissed(sceneNavigationEventArgs1);
	                    break;
	                }
				break;
				case ScreenItem.ServerSelection:
					_serverSelectionController.BringInServerSelectionScreen();
				break;
				
				case ScreenItem.TrackSelection:
					// Reopens the track screen with the stored mode and player count, without the
					// reset to 2 that the path from vehicle selection applies.
					_trackScreenController.BringInTrackScreen(_appController.IsMultiplayer,_appController.MaxPlayerCount);
					break;
			}
		break;//end of connected players screen.
			
		}
		
	}


	/// <summary>
	/// Turns and moves the camera back together, then brings in the main menu after 0.5 s. It is
	/// started by name, as a string, from HandleScreenDismissed.
	/// </summary>
	private IEnumerator BringInMainMenuWithCameraAnimation(){
		_rotateCameraToMainMenuAnimation.Play();
		_moveCameraToMainMenuAnimation.Play();
		yield return new WaitForSeconds(0.5f);
		_menuController.BringInMainMenu();
	}

	/// <summary>
	/// Copies the id from the registration result onto the current player and saves it right away,
	/// so Settings and LeaderBoard treat the player as known from then on.
	/// </summary>
	private void PlayerRegistrationController_PlayerRegistered(object sender, PlayerRegistrationEventArgs eventArgs){
		// player is registered.
		_appController.CurrentPlayer.Id = eventArgs.Player.Id;
		PersistenceManager.SavePlayerData(_appController.CurrentPlayer);
	}

	private void PlayerRegistrationController_PlayerProfileUpdated(object sender, PlayerRegistrationEventArgs eventArgs){
		PersistenceManager.SavePlayerData(_appController.CurrentPlayer);
	}

	/// <summary>
	/// Started by name; ShowLeaderBoard waits 1 s before the leaderboard enters.
	/// </summary>
	private void PlayerLoginController_PlayerAuthenticated(object sender, PlayerLoginEventArgs eventArgs){
		// Player is logged in.
		_appController.CurrentPlayer.Id = eventArgs.Player.Id;
		PersistenceManager.SavePlayerData(_appController.CurrentPlayer);
		// Leader board displays only after the main menu has animated into its position and after player dismisses the white flash screen.
		StartCoroutine("ShowLeaderBoard");
	}

	/// <summary>
	/// The mini view's button opens the full message screen, and closing that screen (next handler)
	/// refreshes the mini view's messages item, since viewing messages marks them read.
	/// </summary>
	private void MessageMiniViewController_MessageButtonSelected(object sender, EventArgs eventArgs){
		_messageController.BringInMessageScreen ();
	}

	private void MessageController_MessageScreenDismissed(object sender, EventArgs eventArgs){
		_messageMiniViewController.SetMessagesMenuItemVisibility ();
	}

	private IEnumerator ShowLeaderBoard(){
		yield return new WaitForSeconds (1f);
		_leaderBoardController.BringInLeaderBoard ();
	}

	/// <summary>
	/// The alert is opened first, and then its font size and Context are set on the same
	/// controller.
	/// </summary>
	private void PromptUserEmail(){
		string message = "Please provide your Email (Options->EditProfile) so that we would be able to contact you " +
			"about our game and the winners of the monthly competition.";
		_gameMessageController.BringInAlertScreen(string.Empty,message,MessageDialogType.Ok);
		_gameMessageController.SetMessageFontSize(5f);
		_gameMessageController.Context = "USEREMAIL";
	}


	/// <summary>
	/// Host and client handlers both store the node type carried by the event args;
	/// HandleScreenDismissed reads it to decide host flags and player counts.
	/// </summary>
	private void MultiplayerNodeTypeSelectionController_HostTypeSelected(object sender, MultiplayerNodeTypeEventArgs eventArgs){
		_appController.MultiplayerNodeType = eventArgs.MultiplayerNodeType;
	}

	private void MultiplayerNodeTypeSelectionController_ClientTypeSelected(object sender, MultiplayerNodeTypeEventArgs eventArgs){
		_appController.MultiplayerNodeType = eventArgs.MultiplayerNodeType;
	}

    /// <summary>
    /// Hides MenuAddGameObject, fetches the active MENU ads, and for each ad whose Location is BARN
    /// decodes its ImageData into a new texture for every barn plane, turning that plane on. Ads at
    /// other locations are kept in the field but not shown, and the planes are left untouched when
    /// no BARN ad exists.
    /// </summary>
    private void DisplayAds()
    {
        MenuAddGameObject.SetActiveRecursively(false);

        // Kept in the field so UpdateAdDisplayTime can later report these ads' ids, whatever their
        // location.
        _advertisement = _advertisementManager.GetActiveAdvertisements(GameLevel.MENU);

        if (_advertisement.Length != 0)
        {
            for (int i = 0; i < _advertisement.Length; i++)
            {
                switch (_advertisement[i].Location)
                {
                    case "BARN":
                        for (int j = 0; j < MenuBarnAddPlanes.Length; j++)
                        {
                            // 4x4 is only the starting size; LoadImage replaces the size and
                            // pixels with those of the decoded image.
                            Texture2D texture = new Texture2D(4,4);
                            texture.LoadImage(_advertisement[i].ImageData);
                            MenuBarnAddPlanes[j].active = true;
                            MenuBarnAddPlanes[j].renderer.material.mainTexture = texture;

                        }
                        break;
                }

            }

        }
    }

    /// <summary>
    /// Gathers the ids of all loaded ads, in array order, into one array and passes them in a
    /// single PersistenceManager call; for example, three loaded ads give a three-id array. With no
    /// ads loaded, no call is made.
    /// </summary>
    private void UpdateAdDisplayTime()
    {
        if (_advertisement.Length > 0)
        {
            long[] adIds = new long[_advertisement.Length];
            
            for (int i = 0; i < _advertisement.Length; i++)
            {
                adIds[i] = _advertisement[i].AdvertisementId;
            }

            PersistenceManager.UpdateAdvertisementDisplayTime(adIds);
        }
    }
}
