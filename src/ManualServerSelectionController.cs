/*
 * Runs the screen where the player types a server IP address and port by hand. Join checks the
 * input, writes it into the AppController's MultiplayerNodeData and moves on to the connected
 * players screen, while Back returns to server selection. Both leave the same way: they animate
 * out for 0.3 seconds, hide the screen and then raise ScreenDismissed. Invalid input shows an
 * alert instead and keeps the screen open.
 */
using System;
using System.Collections;
using UnityEngine;

public class ManualServerSelectionController : MonoBehaviour {

    #region Members

    public GameObject ManualServerSelectionScreen;
    public UITextField IPAddressField;
    public UITextField PortField;

    public GameMessageController gameMessageController;

	#endregion

	#region Fields
	
    private ScreenNavigationEventArgs _screenNavEventArgs;
    private AppController _appController;
    
    private bool _isVisible;
    
	#endregion
	
	#region Events

	public event ScreenDismissedDelegate ScreenDismissed;
	
	#endregion
	
	#region Properties
	
	public AppController AppController{
		set { _appController = value; }
	}
	
	public bool IsVisible{
		get { return _isVisible; }
		set { _isVisible = value; }
	}
	
	#endregion
	#region Methods
	
	// Use this for initialization
	void Start () {
		_isVisible = false;
		_screenNavEventArgs = new ScreenNavigationEventArgs();
		
		ManualServerSelectionScreen.SetActiveRecursively(false);
	}
	
	private void BackButtonSelected (){
		DismissManualServerSelectionScreen(ScreenItem.ServerSelection);
	}
	
	private void JoinButtonSelected (){
		string ipAddr = IPAddressField.Text;
		char[] separators = {'.'};
		
		string[] ipDigits = ipAddr.Split(separators);
		if ( ipDigits.Length == 4 ){
		//Check the port
			string port = PortField.Text;
			int portVal = 0;
			if ( !int.TryParse(port, out portVal) ){
				// The context string is set before each alert, tagging it as coming from this
				// screen.
				gameMessageController.Context = "MANUAL_SERVER_SELECTION";
				gameMessageController.BringInAlertScreen("Invalid Parameters", "Please enter a valid Port.", MessageDialogType.Ok);
			}
			else {
				// AppController must be set through its property before Join is used.
				_appController.MultiplayerNodeData.IPAddress = ipAddr;
				_appController.MultiplayerNodeData.Port = portVal;
					
				DismissManualServerSelectionScreen(ScreenItem.ConnectedPlayersScreen);
			}
		}
		else {
			gameMessageController.Context = "MANUAL_SERVER_SELECTION";
			gameMessageController.BringInAlertScreen("Invalid Parameters", "Please enter a valid IP address and Port.", MessageDialogType.Ok);
		}
	}

	protected void OnScreenDismissed(ScreenNavigationEventArgs args){
		if ( ScreenDismissed != null && args != null ){
			ScreenDismissed ( this, args );
		}
	}

	public void BringInManualServerSelectionScreen(){
		ManualServerSelectionScreen.SetActiveRecursively(true);
		StartCoroutine ("ManualServerSelectionScreenBringInHelper");
	}

	IEnumerator ManualServerSelectionScreenBringInHelper (){
		// Both fields are cleared each time the screen opens, so the last entry is not shown
		// again.
		IPAddressField.Text = string.Empty;
		PortField.Text = string.Empty;
			
		iTweenEvent.GetEvent(ManualServerSelectionScreen, "ManualServerSelectionScreenBringInAnim").Play();
		yield return new WaitForSeconds(0.3f);
		
	}

	void DismissManualServerSelectionScreen ( ScreenItem ToScreen ){
		StartCoroutine ("RaiseScreenDismissedEventWithDelay", ToScreen);
	}

	IEnumerator RaiseScreenDismissedEventWithDelay( ScreenItem ToScreen ){
		iTweenEvent.GetEvent(ManualServerSelectionScreen, "ManualServerSelectionScreenDismissAnim").Play();
		
		yield return new WaitForSeconds(0.3f);
		
		ManualServerSelectionScreen.SetActiveRecursively(false);		
	
		_screenNavEventArgs.FromScreen = ScreenItem.ManualServerSelection;
		_screenNavEventArgs.ToScreen = ToScreen;
		
		OnScreenDismissed (_screenNavEventArgs);
	}
	
	#endregion

}
