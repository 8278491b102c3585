/*
 * Runs a paged help screen. BringInHelp shows the first panel with Prev disabled and plays the in
 * animation. Next and Prev move through the panel manager and disable the button that has reached
 * an end. Close plays the out animation and, after a short delay, raises ScreenDismissed toward
 * the main menu. DISABLED and NORMAL are the UIButton state values used here and by
 * FastBucksController.
 */
using UnityEngine;
using System.Collections;

public class HelpController : MonoBehaviour {
	public const int DISABLED = 3;
	public const int NORMAL = 0;
    public GameObject HelpScreen;

    public event ScreenDismissedDelegate ScreenDismissed;
    
    public UIButton NextButton;

    public UIButton PrevButton;

    public UIPanelManager HelpManager;
    
    /// <summary>
    /// Created in Start and reused for every dismissal, with its screen fields overwritten each
    /// time.
    /// </summary>
    ScreenNavigationEventArgs _screenNavEventArgs;
    
    void Start () {
        _screenNavEventArgs = new ScreenNavigationEventArgs();
    }
    
    void Update () {
    
    }
    
    public void BringInHelp()
    {
        HelpScreen.SetActiveRecursively(true);
        HelpManager.BringInImmediate(0);
        
        NextButton.controlIsEnabled = true;
        NextButton.SetState(HelpController.NORMAL);
        
        PrevButton.controlIsEnabled = false;
        PrevButton.SetState(HelpController.DISABLED);
        
        iTweenEvent.GetEvent(HelpScreen, "HelpScreenInAnim").Play();
    }
    
    public void DismissHelp()
    {
        StartCoroutine("DismissHelpScreen");
    }
	
    IEnumerator DismissHelpScreen() {
        iTweenEvent.GetEvent(HelpScreen, "HelpScreenOutAnim").Play();
		// Waits one second for the out animation before deactivating the screen.
		yield return new WaitForSeconds(1.0f);
        HelpScreen.SetActiveRecursively(false);
    }
	
    private void NextButtonSelected()
    {
        // Next stays enabled only while MoveForward succeeds and the new panel's index is not 13,
        // so panel 13 acts as the last page. For example, moving forward from panel 12 lands on 13
        // and disables Next.
        if(HelpManager.MoveForward() && HelpManager.CurrentPanel.index != 13)
        {
            NextButton.controlIsEnabled = true;
            NextButton.SetState(HelpController.NORMAL);
        }
        else
        {
            NextButton.controlIsEnabled = false;
            NextButton.SetState(HelpController.DISABLED);
        }
        
        
        PrevButton.controlIsEnabled = true;
        PrevButton.SetState(HelpController.NORMAL);
    }
    
    private void PrevButtonSelected()
    {
        // Prev is disabled once MoveBack fails, and Next is always re-enabled after moving back.
        if(HelpManager.MoveBack())
        {
            PrevButton.controlIsEnabled = true;
            PrevButton.SetState(HelpController.NORMAL);
        }
        else
        {
            PrevButton.controlIsEnabled = false;
            PrevButton.SetState(HelpController.DISABLED);
        }

        NextButton.controlIsEnabled = true;
        NextButton.SetState(HelpController.NORMAL);
    }

    private void CloseButtonSelected()
    {
        DismissHelp();
        // The dismissal event fires after 0.4 seconds, while the one-second hide started by
        // DismissHelp is still running.
        StartCoroutine("RaiseScreenDismissedEventWithDelay");
    }

    public void OnScreenDismissed(ScreenNavigationEventArgs eventArgs)
    {
        // Events with null args are not raised.
        if(ScreenDismissed != null && eventArgs != null)
            ScreenDismissed(this, eventArgs);
    }
    
    IEnumerator RaiseScreenDismissedEventWithDelay()
    {
        yield return new WaitForSeconds(.4f);
        
        _screenNavEventArgs.FromScreen = ScreenItem.HelpScreen;
        _screenNavEventArgs.ToScreen = ScreenItem.MainMenu;
        
        OnScreenDismissed(_screenNavEventArgs);
    }
}
