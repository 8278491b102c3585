/*
 * Lists game servers found by service discovery and lets the player join one. Opening animates the
 * screen in, clears the list, subscribes to ServiceDiscovered on the AppController's BonjourHelper
 * and starts browsing, so AppController must be assigned before the first open. Each discovery
 * result replaces the stored array and rebuilds the list, and selecting a row enables Join.
 * Joining copies the chosen server's address and port into MultiplayerNodeData. Every exit
 * animates the screen out, stops browsing, unsubscribes and raises ScreenDismissed with the target
 * screen.
 */
using UnityEngine;
using System.Collections;

public class ServerSelectionController : MonoBehaviour {

	/// <summary>
	/// Server labels longer than this are cut to this length, with the ending replaced by "...".
	/// </summary>
	private const int SERVER_TEXT_MAXLENGTH = 8;
	
	private ScreenNavigationEventArgs _screenNavEventArgs;
	private AppController _appController;

	private ServiceData[] _serverList;
	
	public GameObject ServerSelectionScreen;
	public UIScrollList ItemList;
	public GameObject ServerListItemPrefab;
	public UIButton JoinGameButton;
	
	public event ScreenDismissedDelegate ScreenDismissed;
	
	public AppController AppController {
		
		set { _appController = value; }
	}	
	
	public void BringInServerSelectionScreen() {
		
		ServerSelectionScreen.SetActiveRecursively(true);
		DisableJoinButton();
			
		StartCoroutine("ServerSelectionScreenBringInHelper");	
	}
	
	private void Start() {
		
		_screenNavEventArgs = new ScreenNavigationEventArgs();
		
		ServerSelectionScreen.SetActiveRecursively(true);
		DisableJoinButton();
	}
	
	private void ServiceDiscovered(object sender, ServiceDiscoveredEventArgs args) {
		
		// The array is kept so that Join can map a row's Index back to its server entry.
		_serverList = new ServiceData[args.ServiceList.Length];
		_serverList = args.ServiceList;
		
		UpdateServerList(args.ServiceList);
	}
	
	public void AdvancedButtonSelected() {
		
		DismissServerSelectionScreen(ScreenItem.ManualServerSelection);
	}
	
	public void BackButtonSelected() {
		
		DismissServerSelectionScreen(ScreenItem.VehicleSelection);
	}
	
	public void JoinButtonSelected() {
		// Disabling Join first stops further presses while the screen animates out.
		DisableJoinButton();
		
		SetSelectedServerDetails();
		DismissServerSelectionScreen(ScreenItem.ConnectedPlayersScreen);
	}
	
	protected void OnScreenDismissed(ScreenNavigationEventArgs args) {
		
		// The event is raised only when there are listeners and the arguments are not null.
		if(ScreenDismissed != null && args != null)
			ScreenDismissed(this, args);
	}
	
	public void ServerSelectedFromList() {
		
		EnableJoinButton();
	}
	
	private void DisableJoinButton()
	{
		JoinGameButton.SetState((int)Global.ButtonState.Disabled);
		JoinGameButton.controlIsEnabled = false;
	}
	
	private void EnableJoinButton()
	{
		JoinGameButton.SetState((int)Global.ButtonState.Idle);
		JoinGameButton.controlIsEnabled = true;
	}
	
	#region Helpers...
	
	private IEnumerator ServerSelectionScreenBringInHelper() {
		
		iTweenEvent.GetEvent(ServerSelectionScreen, "ServerSelectionScreenBringInAnim").Play();
			
		yield return new WaitForSeconds(0.3f);
		
		ItemList.ClearList(true);
		
		_appController.BonjourHelper.ServiceDiscovered += new ServiceDiscoveredDelegate(ServiceDiscovered);
		_appController.StartBrowsingForService();
	}
	
	private void DismissServerSelectionScreen(ScreenItem ToScreen) {

		StartCoroutine("RaiseScreenDismissedEventWithDelay", ToScreen);
	}
	
	private IEnumerator RaiseScreenDismissedEventWithDelay(ScreenItem ToScreen) {
		
		iTweenEvent.GetEvent(ServerSelectionScreen, "ServerSelectionScreenDismissAnim").Play();
			
		yield return new WaitForSeconds(0.3f);
		
		_appController.StopBrowsingForService();
		
		// Removing a new delegate for the same method and target detaches the handler added on
		// open, so reopening the screen does not stack handlers.
		_appController.BonjourHelper.ServiceDiscovered -= new ServiceDiscoveredDelegate(ServiceDiscovered);
		
		ServerSelectionScreen.SetActiveRecursively(false);
		
		_screenNavEventArgs.FromScreen 	= ScreenItem.ServerSelection;
		_screenNavEventArgs.ToScreen 	= ToScreen;
		
		OnScreenDismissed(_screenNavEventArgs);
	}
	
	private void UpdateServerList(ServiceData[] serverList) {
		
		int serverListSize = serverList.Length;
		
		ItemList.ClearList(true);
		// Each refresh clears the rows and the selection with them, so Join stays disabled until a
		// row is selected again.
		DisableJoinButton();
		
		if(serverListSize == 0) {
			
			return;
		}
		
		for(int i=0; i < serverListSize; i++) {
			
			// Null entries, entries with an empty host name and full servers get no row.
			if(serverList[i] != null && serverList[i].hostName != string.Empty) {
				
				if(serverList[i].connectedPlayers == serverList[i].maximumPlayers) {
					continue;
				}
				
				IUIListObject listItem = ItemList.CreateItem(ServerListItemPrefab);
				
				ServerListDisplayDataController displayDataController = (ServerListDisplayDataController)listItem.gameObject.GetComponent(typeof(ServerListDisplayDataController));

				// The label shows connected over maximum players, for example "3/8".
				displayDataController.PlayersConnected.Text = serverList[i].connectedPlayers + "/" +  serverList[i].maximumPlayers;
				
				displayDataController.TrackName = serverList[i].trackName;
				
				string serviceId = serverList[i].serviceId;
				
				if(serviceId.Length > SERVER_TEXT_MAXLENGTH) {
					
					// For example, "ABCDEFGHIJ" becomes "ABCDE...", which is exactly 8 characters.
					serviceId = serviceId.Substring(0, SERVER_TEXT_MAXLENGTH - 3) + "...";
				}
				
				displayDataController.Server.Text = serviceId;

				// The row stores its array position rather than its row number, so skipped servers
				// do not shift the mapping.
				displayDataController.Index = i;
			}
		}
	}
	
	private void SetSelectedServerDetails() {
		
		IUIListObject listItem = ItemList.SelectedItem;  
		int port = 0;
		
		ServerListDisplayDataController displayDataController = (ServerListDisplayDataController)listItem.gameObject.GetComponent(typeof(ServerListDisplayDataController));
		
		// This finds the entry whose position equals the row's Index, which assumes _serverList is
		// still the array the rows were built from.
		for(int i =0; i < _serverList.Length; i++) {
			
			if(displayDataController.Index == i) {
				
				_appController.MultiplayerNodeData.IPAddress = _serverList[i].ipAddress;

				// If the port text does not parse, port stays 0.
				int.TryParse(_serverList[i].portNumber, out port);
				
				_appController.MultiplayerNodeData.Port	= port;
				
				break;				
			}
		}
		
	}
	
#endregion
	
}
