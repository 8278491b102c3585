/*
 * Controls the in-race pause screen. Show and ShowForMultiPlayer activate it and set which buttons
 * are usable, and Hide deactivates it. The button handlers other than Options deactivate the
 * screen, then raise the matching event through a null-checked On* method. _isVisible is changed
 * only by Show, ShowForMultiPlayer, Hide and the IsVisible setter.
 */
using UnityEngine;

public class GamePauseController : MonoBehaviour
{
	// PUBLIC MEMBERS
	public GameObject GamePauseScreen;
	public UIButton Restartbutton;
	public UIButton ResumeButton;
	public GameObject MultiPlayerPauseAlert;
	
	// EVENTS
	public event OptionsButtonSelectedDelegate OptionsSelected;
	public event ResumeRaceButtonSelectedDelegate ResumeRaceSelected;
	public event QuitToMenuButtonSelectedDelegate QuitToMenuSelected;
	public event RestartRaceButtonSelectedDelegate RestartRaceSelected;
	
	// PRIVATE MEMBERS
	private bool _isVisible = false;
	
	// PUBLIC ACCESSORS
	public bool IsVisible
	{
		get { return _isVisible; }
		// Setting this only changes the flag and leaves the screen's active state as it is.
		set { _isVisible = value; }
	}
	
	// PUBLIC INTERFACE
	public void OnOptionsButtonSelected(System.EventArgs eventArgs)  
	{ 
        // The null check skips raising an event that has no subscribers; the other three raisers
        // do the same.
        if(OptionsSelected != null)
        {
            OptionsSelected(this, eventArgs); 
        }
	}

	public void OnRestartRaceButtonSelected(System.EventArgs eventArgs)  
	{ 
         if(RestartRaceSelected != null)
         { 
             RestartRaceSelected(this, eventArgs); 
         }
	}
	
	public void OnQuitToMenuButtonSelected(System.EventArgs eventArgs)  
	{ 
         if(QuitToMenuSelected != null)
         { 
             QuitToMenuSelected(this, eventArgs); 
         }
	}
	
	public void OnResumeButtonSelected(System.EventArgs eventArgs) 
	{ 
         if(ResumeRaceSelected != null)
         { 
             ResumeRaceSelected(this, eventArgs); 
         }
	}
	
	// UNITY - Start()
	private void Start ()
	{
	}
	
	// UNITY - Update()
	private void Update ()
	{
	}
	
	// PUBLIC INTERFACE
	public void Show()
	{
		_isVisible = true;
		GamePauseScreen.SetActiveRecursively(true);
		
		// A single-player pause always allows restart and resume, and it hides the multiplayer
		// alert.
		Restartbutton.controlIsEnabled = true;
		ResumeButton.controlIsEnabled = true;
		
		MultiPlayerPauseAlert.active = false;
	}
	
	public void ShowForMultiPlayer(bool allowRestart, bool allowResume, bool isInvokeBySelf)
	{
		_isVisible = true;
		GamePauseScreen.SetActiveRecursively(true);
		
		// Each flag maps directly onto the matching button's controlIsEnabled.
		if( allowRestart )
		{
			Restartbutton.controlIsEnabled = true;
		}
		else
		{
			Restartbutton.controlIsEnabled = false;
		}
		if( allowResume )
		{
			ResumeButton.controlIsEnabled = true;
		}
		else
		{
			ResumeButton.controlIsEnabled = false;
		}
		
		// The alert is shown only when isInvokeBySelf is false.
		if(isInvokeBySelf == true)
		{
			MultiPlayerPauseAlert.active = false;
		}
		else
		{
			MultiPlayerPauseAlert.active = true;
		}
	}
	
	public void Hide()
	{
		_isVisible = false;		
		GamePauseScreen.SetActiveRecursively(false);
	}

	// PRIVATE INTERFACE:
	private void OptionsButtonSelected()
	{
		// Options is the only handler that leaves the pause screen active.
		OnOptionsButtonSelected(new System.EventArgs());
	}
	
	private void RestartRaceButtonSelected()
	{
		GamePauseScreen.SetActiveRecursively(false);
		OnRestartRaceButtonSelected(new System.EventArgs());
	}
	
	private void QuitToMenuButtonSelected()
	{
		GamePauseScreen.SetActiveRecursively(false);
		OnQuitToMenuButtonSelected(new System.EventArgs());
	}
	
	/// <summary>
	/// Unlike the other handlers, this one is public.
	/// </summary>
	public void ResumeButtonSelected()
	{
		GamePauseScreen.SetActiveRecursively(false);
		OnResumeButtonSelected(new System.EventArgs());
	}	
}
