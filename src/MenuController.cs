/*
 * Drives the game's main menu. Start finds the message controller, subscribes to its dialog
 * dismissals and caches the tween events, changing the panel's target x on several screen sizes.
 * BringInMainMenu plays the bring-in tweens, then after 2.5 seconds shows the quit button and sets
 * _isActive. Each item handler works only while _isActive is set. It starts a coroutine that
 * clears the flag, plays the dismiss tween, hides the menu, resets item positions and raises
 * MenuItemSelected. The quit button opens a yes/no dialog tagged with a context string, which the
 * dismissal handler checks before quitting.
 */
using UnityEngine;
using System.Collections;
using System;

public enum MainMenuItem
{
    Unknown,
    Race,
    LeaderBoard,
    Options,
    Help,
    Multiplayer
};

/// <summary>
/// Event data naming the chosen main menu item; until it is set, the item reads as Unknown, the
/// enum's first value.
/// </summary>
public class MenuItemSelectedEventArgs : System.EventArgs
{
	private MainMenuItem _mainMenuItem;

	public MenuItemSelectedEventArgs()
	{
		
	}

	public MainMenuItem MainMenuItem
    {
		get { return _mainMenuItem; }
		set { _mainMenuItem = value; }
    }
}

public class MenuController : MonoBehaviour {
	//-----------------------------------------------------
	// members
	//-----------------------------------------------------	
	public GameObject LogoGameObject;
	public GameObject MenuPanelGameObject;
	public GameObject RaceMenuItemGameObject;	
	public GameObject LeaderBoardMenuItemGameObject;
	public GameObject SettingsMenuItemGameObject;
	public GameObject HelpMenuItemGameObject;
    public GameObject MultiplePlayerItemGameObject;
	public GameObject MainMenuGUI;
	public GameObject MainCamera;
	public GameObject WindMillFan;
	public GameObject QuitButton;
    
	private VehicleType 				_vehicleScreenController;
	private TrackSelectionController 	_trackScreenController;
	private HelpController 				_helpController;
	private LeaderBoardController 		_leaderBoardController;
	private SettingsController 			_settingsController;
	private AppController				_appController;
	private GameMessageController		_gameMessageController;
	private iTweenEvent 				_logoBoardBringInAnimation;
	private iTweenEvent 				_mainMenuPanelBringInAnimation;
	private iTweenEvent 				_raceButtonBringInAnimation;
	private iTweenEvent 				_settingsButtonBringInAnimation;
	private iTweenEvent 				_leaderBoardButtonBringInAnimation;
	private iTweenEvent 				_helpButtonBringInAnimation;
	private iTweenEvent 				_mainMenuPanelDismissAnimation;
	/// <summary>
	/// Gates every selection handler and the quit button. It is false until the bring-in coroutine
	/// finishes and is cleared when a selection starts, so taps during transitions are ignored.
	/// </summary>
	private bool						_isActive;	
	//-----------------------------------------------------
	// events
	//-----------------------------------------------------
    public event MenuItemSelectedDelegate MenuItemSelected;

    //-----------------------------------------------------
	// algorithms
	//-----------------------------------------------------
    // Use this for initialization
    void Start () {
		// A GameMessageController must exist in the scene, since the result is used at once to
		// subscribe.
		_gameMessageController = (GameMessageController)FindObjectOfType(
				typeof(GameMessageController));
		_gameMessageController.MessageDialogDismissed += 
				GameMessageController_MessageDialogDismissed;
		
		// The tweens must be cached before BringInMainMenu runs, because its coroutine plays these
		// fields directly.
		InitializeiTweenEvents();
		
		_isActive = false;
    }
	
	void FixedUpdate () {
		// Turns the fan about its z axis at 100 degrees per second, scaled by the frame step so
		// the speed does not depend on the update rate.
		WindMillFan.transform.Rotate(0.0f, 0.0f, -100.0f * Time.deltaTime);
	}
	
    void OnGUI ()
    {
	    
    }
	
	private void InitializeiTweenEvents()
	{
		_logoBoardBringInAnimation = 
				iTweenEvent.GetEvent(LogoGameObject, "LogoBoardBringIn");
		_mainMenuPanelBringInAnimation = 
				iTweenEvent.GetEvent(MenuPanelGameObject, "MainMenuPanelBringIn");
        // Only the listed resolutions change the panel's target x; any other size keeps the value
        // stored on the tween event. The proportional branches read that value as a boxed float.
        if (Screen.width == 1024 && Screen.height == 768)
        {
            // At 1024x768, extent = 640/768 - 1 ≈ -0.167, so x shrinks by a sixth: 120 becomes
            // 100.
            float extent = (640.0f / Screen.height) - 1.0f;
            float xValue = (float)_mainMenuPanelBringInAnimation.Values["x"];
            xValue += (xValue * extent);
            _mainMenuPanelBringInAnimation.Values["x"] = xValue;            
        }
        else if(Screen.width == 2048 && Screen.height == 1536)
        {
            _mainMenuPanelBringInAnimation.Values["x"] = 80;           
        }
		else if(Screen.width == 800 && Screen.height == 480)
        {
            // At 800x480, extent = 960/800 - 1 = 0.2, so x grows by a fifth: 100 becomes 120.
            float extent = (960.0f / Screen.width) - 1.0f;
            float xValue = (float)_mainMenuPanelBringInAnimation.Values["x"];
            xValue += (xValue * extent);
            _mainMenuPanelBringInAnimation.Values["x"] = xValue;
        }
		else if(Screen.width == 854 && Screen.height == 480)
        {
            _mainMenuPanelBringInAnimation.Values["x"] = 123.0f;
		}		
		else if(Screen.width == 1280 && Screen.height == 800)
        {
            _mainMenuPanelBringInAnimation.Values["x"] = 105.0f;
		}
        else if (Screen.width == 1280 && Screen.height == 752)
        {
            _mainMenuPanelBringInAnimation.Values["x"] = 116.0f;
        }
		else if(Screen.width == 960 && Screen.height == 540)
        {
            _mainMenuPanelBringInAnimation.Values["x"] = 124; 
		}
        else if (Screen.width == 640 && Screen.height == 480)
        {
            _mainMenuPanelBringInAnimation.Values["x"] = 78.34f;
        }
        else if (Screen.width == 800 && Screen.height == 600)
        {
            _mainMenuPanelBringInAnimation.Values["x"] = 78.4f;
        }
        else if (Screen.width == 1280 && Screen.height == 720)
        {
            _mainMenuPanelBringInAnimation.Values["x"] = 125;
        }       
	
		_mainMenuPanelDismissAnimation = 
				iTweenEvent.GetEvent(MenuPanelGameObject, "MainMenuPanelDismiss");
		_raceButtonBringInAnimation = 
				iTweenEvent.GetEvent(RaceMenuItemGameObject, "RaceButtonBringIn");
		_leaderBoardButtonBringInAnimation = 
				iTweenEvent.GetEvent(LeaderBoardMenuItemGameObject, "LeaderBoardButtonBringIn");
		_settingsButtonBringInAnimation = 
				iTweenEvent.GetEvent(SettingsMenuItemGameObject, "SettingsButtonBringIn");
		_helpButtonBringInAnimation = 
				iTweenEvent.GetEvent(HelpMenuItemGameObject, "HelpButtonBringIn");
	}
	
	public void BringInMainMenu()
	{
		StartCoroutine("PlayMainMenuBringInAnimations");
	}
	
	private IEnumerator PlayMainMenuBringInAnimations()
	{		
		// All six tweens start in the same frame and run together; the order here does not stagger
		// them.
		_mainMenuPanelBringInAnimation.Play();
		_logoBoardBringInAnimation.Play();

		_raceButtonBringInAnimation.Play();
	
		_leaderBoardButtonBringInAnimation.Play();
		
		_settingsButtonBringInAnimation.Play();
	
		_helpButtonBringInAnimation.Play();
					
		// The wait gives the tweens time to land before the quit button shows and input is
		// accepted.
		yield return new WaitForSeconds(2.5f);
		
		QuitButton.SetActiveRecursively(true);
		
		_isActive = true;
	}
	
	public void RaceMenuItemSelected()
	{
		// Ignored until the bring-in completes, and while another selection is still being
		// handled.
		if(_isActive)
		{	
			StartCoroutine(HandleMainMenuItemSelection(MainMenuItem.Race));	
		}
	}
	
	public void SettingsMenuItemSelected()
	{
		if(_isActive)
		{
			StartCoroutine(HandleMainMenuItemSelection(MainMenuItem.Options));	
		}
	}
	
	public void LeaderBoardMenuItemSelected()
	{
		if(_isActive)
		{
			StartCoroutine(HandleMainMenuItemSelection(MainMenuItem.LeaderBoard));	
		}
	}
	
	public void HelpMenuItemSelected()
	{
		if(_isActive)
		{
			StartCoroutine(HandleMainMenuItemSelection(MainMenuItem.Help));	
		}
	}

    public void MultiplayerMenuItemSelected()
    {
        if (_isActive)
        {
            StartCoroutine(HandleMainMenuItemSelection(MainMenuItem.Multiplayer));
        }
    }

	public void QuitButtonSelected()
	{
		if(_isActive)
		{
			// Confirmation Dialog
			_gameMessageController.BringInAlertScreen(
					string.Empty, "Are you sure you want to quit?", 
					MessageDialogType.YesNo);
			
			// The dismissal handler matches this context string to decide whether a Yes answer
			// quits.
			_gameMessageController.Context = "QUIT_BUTTON";
        }
    }

	private IEnumerator HandleMainMenuItemSelection(MainMenuItem selectedMenuItem)
	{	
		// Cleared first so more taps start no second coroutine. It stays false until
		// BringInMainMenu runs again.
		_isActive = false;
		
		yield return new WaitForSeconds(0.25f);
		
		_mainMenuPanelDismissAnimation.Play();
		
		// Waits for the dismiss tween to play before the GUI is hidden.
		yield return new WaitForSeconds(0.6f);
		
		MainMenuGUI.SetActiveRecursively(false);
		
		// Runs after the GUI is hidden, so putting the logo and four items back at fixed local
		// positions is not seen.
		ResetMainMenuItems();
			
		MenuItemSelectedEventArgs 	itemEventArgs = new MenuItemSelectedEventArgs();
		
		// Each handled value sends that same value in the event. A value with no case, such as
		// Unknown, raises nothing.
		switch(selectedMenuItem)
		{		
		case MainMenuItem.Race:
			itemEventArgs.MainMenuItem = MainMenuItem.Race;
			OnMenuItemSelected(this, itemEventArgs);
			break;
		
		case MainMenuItem.LeaderBoard:
			itemEventArgs.MainMenuItem = MainMenuItem.LeaderBoard;
			OnMenuItemSelected(this, itemEventArgs);
			break;
			
		case MainMenuItem.Options:
			itemEventArgs.MainMenuItem = MainMenuItem.Options;
			OnMenuItemSelected(this, itemEventArgs);
			break;
			
		case MainMenuItem.Help:
			itemEventArgs.MainMenuItem = MainMenuItem.Help;
			OnMenuItemSelected(this, itemEventArgs);
			break;

        case MainMenuItem.Multiplayer:
            itemEventArgs.MainMenuItem = MainMenuItem.Multiplayer;
            OnMenuItemSelected(this, itemEventArgs);
            break;
		}			
	}
	
	private void ResetMainMenuItems()
	{
		LogoGameObject.transform.localPosition = new Vector3(0, 130, -1);
		RaceMenuItemGameObject.transform.localPosition = new Vector3(100, 16, -1);
		LeaderBoardMenuItemGameObject.transform.localPosition = new Vector3(120, -15, -1);
		SettingsMenuItemGameObject.transform.localPosition = new Vector3(100, -47, -1);
		HelpMenuItemGameObject.transform.localPosition = new Vector3(100, -78, -1);		
	}
	
	private void OnMenuItemSelected(object sender, MenuItemSelectedEventArgs menuEventArgs)
	{
		// Sends this as the sender whatever was passed in. It calls the event without a null
		// check, so a subscriber must be attached before a selection completes.
		MenuItemSelected(this, menuEventArgs);
	}

	private void GameMessageController_MessageDialogDismissed (object sender, 
			MessageDialogEventArgs messageEventArgs)
	{
		// Context is checked for null before CompareTo is called on it; a result of 0 means the
		// strings are equal. Dismissals with any other context or button are ignored.
		if(messageEventArgs.Context != null &&
				messageEventArgs.Context.CompareTo("QUIT_BUTTON") == 0 &&
				messageEventArgs.SelectedButtonType == MessageDialogButtonType.Yes)
		{
			Application.Quit();
		}

		else if(messageEventArgs.Context != null &&
				messageEventArgs.Context.CompareTo("USEREMAIL") == 0 &&
				messageEventArgs.SelectedButtonType == MessageDialogButtonType.Ok)
		{
			// Only an OK on the USEREMAIL dialog records that the player has been prompted for an
			// email.
			PersistenceManager.SetPromptedForEmail(true);
		}
	}
}
