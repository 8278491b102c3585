/*
 * Shows and hides a timeout screen object and turns its Menu and Purchase button actions into
 * events for other scripts. Each button handler hides the screen before raising its event.
 */
using UnityEngine;

public class TimeoutController : MonoBehaviour {
	
	public GameObject TimeoutScreen;
	
    // Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()	
    {
	}
	   public void ShowTimeoutScreen()
       {
        // SetActiveRecursively sets the screen and all of its children together.
        TimeoutScreen.SetActiveRecursively(true);
       }
    
       public void HideTimeoutScreen()
       {
        TimeoutScreen.SetActiveRecursively(false);
       }
	
	#region Events exposed by this Controller
    // EVENT: Event MenuSelected raised when timeout controller's Menu button is clicked.
    public event MenuSelectedDelegate MenuSelected;

    // EVENT: Event PurchaseFullVersionSelected raised when timeout controller's Purchase button is clicked.
    public event PurchaseFullVersionSelectedDelegate PurchaseFullVersionSelected;

    public void OnMenuSelected(System.EventArgs eventArgs)
    {
        // An event with no subscribers is null, so the check avoids a NullReferenceException.
        if (MenuSelected != null)
            MenuSelected(this, eventArgs);
    }
    
    public void OnPurchaseFullVersionSelected(System.EventArgs eventArgs)
    {
        if (PurchaseFullVersionSelected != null)
            PurchaseFullVersionSelected(this, eventArgs);
    }
    
    #endregion
	
    #region Unity methods associated with button actions
    // Methods handling overlay link actions.
    void MenuButtonSelected()
    {
        // The screen is hidden before the event, so a handler that shows it again is not undone
        // afterwards.
        TimeoutScreen.SetActiveRecursively(false);
        OnMenuSelected(new System.EventArgs());
    }
	
	
    void PurchaseButtonSelected()
    {
        TimeoutScreen.SetActiveRecursively(false);
        OnPurchaseFullVersionSelected(new System.EventArgs());
    }
    #endregion
}
