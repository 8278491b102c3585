#region Namespaces

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

#endregion

/// <summary>
/// Drives the multiplayer lobby screen for both host and client; the role is fixed by
/// BringInConnectedPlayersScreen and decides which network events are subscribed and which buttons
/// show.
/// </summary>
public class ConnectedPlayersController : MonoBehaviour 
{
	#region Private Variables

	private ScreenNavigationEventArgs _screenNavEventArgs = null;
	private bool _isHost = false;
	private AppController _appController = null;
	/// <summary>
	/// Assigned only after the bring-in animation delay, so every handler assumes the screen has
	/// been brought in before any network event fires.
	/// </summary>
	private MultiplayerGameManager _multiplayerGameManager;
	private bool _isVisible;
	
	#endregion
	
	#region Properties
	
	public event ScreenDismissedDelegate ScreenDismissed;
	
	public AppController AppController
	{
		set { this._appController = value; }
	}
	
	public bool IsVisible
	{
		get { return this._isVisible; }
		set { this._isVisible = value; }
	}
	
	#endregion
	
	#region Public Variables
	public	GameObject	ConnectedPlayersScreen;
	public	UIButton RaceButton;
	public	UIScrollList ItemList;
	public	GameObject	ConnectedPlayersItemPrefab;
	public	SpriteText  WaitingText;
	public	GameObject	RetryButton;
	public	SpriteText	ConnectionStatusText;
	public  SpriteText  PortText;
	public	SpriteText	IPText;
	public	SpriteText	TrackText;
	#endregion

	#region Controller Lifecycle Methods

	void Start( ) 
	{
		this._isVisible = false;
		this._screenNavEventArgs = new ScreenNavigationEventArgs();
		
		// The screen starts hidden; BringInConnectedPlayersScreen is the only place that activates
		// it.
		this.ConnectedPlayersScreen.SetActiveRecursively( false );
		
		// Clear the list
		this.ItemList.ClearList( true );
		this.ItemList.slider.Value = 0.0f;
		
		this.RetryButton.SetActiveRecursively( false );
	}
	#endregion
	
	#region MultiPlayerGameManager Token Handlers
	/// <summary>
	/// Host only: the advertising service starts here, after the server is up, rather than when the
	/// screen opens, so nothing is advertised for a server that failed to start.
	/// </summary>
	void Server_ServerStarted( object sender , EventArgs args )
	{
		//start the advertising service after the server has successfull started.
		this._appController.StartAdvertisingService();
		
		this.ConnectionStatusText.Text = "Server" + " :";
		
		//show connection details
		DisplayConnectionStatus();
		
		// The service record is refreshed here only when AI is included; otherwise it is first set
		// when a player connects or disconnects.
		if(this._appController.IncludeAIInMultiplayer)
		{
			//update the txt record to reflect that fact.
			this._appController.SetBonjourServiceRecordData();
		}
		
		//update the list
		UpdateConnectedPlayersList( this._multiplayerGameManager.ConnectedPlayers ); 
		
		//Update the waiting text also
		UpdateWaitingTextAndRaceButton( this._multiplayerGameManager.ConnectedPlayers.Count , this._multiplayerGameManager.ServerMetadata.MaximumPlayersAllowed );
	}
	
	/// <summary>
	/// The retry button is the only way out of this state besides Back, and RetryButtonSelected
	/// hides it again.
	/// </summary>
	void Server_StartServerFailed( object sender , EventArgs e )
	{
		this.ConnectionStatusText.Text = "Error hosting game. Please try again.";
		this.RetryButton.SetActiveRecursively( true );
	}
	
	void Server_ConnectionDisconnected( object sender , EventArgs e  )
	{
		//update status text
		this.ConnectionStatusText.Text = "You have been disconnected from the network.";
		
		//Clear the list
		this.ItemList.ClearList( true );
		
		//Clear the waiting text
		this.WaitingText.Text = string.Empty;
		
		//set bonjour service record data.
		this._appController.SetBonjourServiceRecordData();
	}
	
	/// <summary>
	/// Refreshes the service record before the list so that others browsing see the new player
	/// count as soon as possible.
	/// </summary>
	void Server_PlayerConnected( object sender , EventArgs e )
	{
		//set bonjour service record data.
		this._appController.SetBonjourServiceRecordData();
		
		//update the list
		UpdateConnectedPlayersList( this._multiplayerGameManager.ConnectedPlayers ); 
		
		//Update the waiting text also
		UpdateWaitingTextAndRaceButton( this._multiplayerGameManager.ConnectedPlayers.Count , this._multiplayerGameManager.ServerMetadata.MaximumPlayersAllowed );
		
		//show connection details
		DisplayConnectionStatus();
	}
	
	void Server_PlayerDisconnected( object sender , EventArgs e )
	{
		//set bonjour service record data.
		this._appController.SetBonjourServiceRecordData();
		
		//update the list
		UpdateConnectedPlayersList( this._multiplayerGameManager.ConnectedPlayers ); 
		
		//Update the waiting text also
		UpdateWaitingTextAndRaceButton( this._multiplayerGameManager.ConnectedPlayers.Count , this._multiplayerGameManager.ServerMetadata.MaximumPlayersAllowed );
		
		
	}
	
	/// <summary>
	/// Besides refreshing the UI, the client copies track type and difficulty from the server
	/// metadata into a fresh TrackData so the race uses the host's settings.
	/// </summary>
	void Client_ConnectedToServer( object sender , EventArgs e )
	{
		//update status text
		this.ConnectionStatusText.Text = "Connected to Server :";
		
		//show connection details
		DisplayConnectionStatus();
		
		//update the list
		UpdateConnectedPlayersList( this._multiplayerGameManager.ConnectedPlayers );
		
		//Update the waiting text also
		UpdateWaitingTextAndRaceButton( this._multiplayerGameManager.ConnectedPlayers.Count , this._multiplayerGameManager.ServerMetadata.MaximumPlayersAllowed );
		
		//set up app controller current track data
		//track type
		this._appController.CurrentTrack = new TrackData();
		this._appController.CurrentTrack.TrackType = this._multiplayerGameManager.ServerMetadata.Track;
		
		//track need to set the track lap count
		if( this._appController.CurrentTrack.TrackType == TrackType.FarmersField )
		{
			this._appController.CurrentTrack.LapCount = 2;
		}
		else if( this._appController.CurrentTrack.TrackType == TrackType.CountryRoad )
		{
			this._appController.CurrentTrack.LapCount = 1;
		}
		
		this._appController.CurrentTrack.TrackDifficultyLevel = this._multiplayerGameManager.ServerMetadata.TrackDifficulty;
	}
	
	void Client_ConnectToServerFailed( object sender , EventArgs e )
	{
		this.ConnectionStatusText.Text = "Error connecting to Server. Please try again.";
		this.RetryButton.SetActiveRecursively( true );
	}
	
	void Client_ConnectionDisconnected( object sender , EventArgs e  )
	{
		//update status text
		this.ConnectionStatusText.Text = "You have been disconnected from the network.";
		
		//Clear the other UI's
		this.TrackText.Text = string.Empty;
		this.IPText.Text = string.Empty;
		this.PortText.Text = string.Empty;
		
		//Clear the list
		this.ItemList.ClearList( true );
		
		//Clear the waiting text
		this.WaitingText.Text = string.Empty;
	}
	
	void Client_PlayerConnected( object sender , EventArgs e )
	{
		//update the list
		UpdateConnectedPlayersList( this._multiplayerGameManager.ConnectedPlayers ); 
		
		//Update the waiting text also
		UpdateWaitingTextAndRaceButton( this._multiplayerGameManager.ConnectedPlayers.Count , this._multiplayerGameManager.ServerMetadata.MaximumPlayersAllowed );
	}
	
	void Client_PlayerDisconnected( object sender , EventArgs e )
	{
		//update the list
		UpdateConnectedPlayersList( this._multiplayerGameManager.ConnectedPlayers ); 
		
		//Update the waiting text also
		UpdateWaitingTextAndRaceButton( this._multiplayerGameManager.ConnectedPlayers.Count , this._multiplayerGameManager.ServerMetadata.MaximumPlayersAllowed );
	}

	/// <summary>
	/// Host and client both leave the lobby with NotApplicable, so listeners of ScreenDismissed
	/// must treat it as "race starting" rather than a navigation target.
	/// </summary>
	void Server_PrepareForGame( object sender , EventArgs e )
	{
		//animate off
		DismissConnectedPlayersScreen( ScreenItem.NotApplicable );
	}
	
	void Client_PrepareForGame( object sender , EventArgs e  )
	{
		//animate off
		DismissConnectedPlayersScreen( ScreenItem.NotApplicable );
	}
	#endregion
	
	#region User Action Response Methods
	/// <summary>
	/// The host stops its server and returns to track selection; a client disconnects and returns
	/// to server selection.
	/// </summary>
	public void BackButtonSelected(  )
	{
		if( this._isHost )
		{
			//go back to track selection screen
			//stop the server
			this._appController.StopServer();
			DismissConnectedPlayersScreen( ScreenItem.TrackSelection);
		}
		else
		{
			//go back to server selection or game mode selection screen
			//stop the network connection
			this._appController.DisconnectFromServer();
			DismissConnectedPlayersScreen( ScreenItem.ServerSelection);
		}
	}
	
	public void RaceButtonSelected(  )
	{
		//start game
		this._appController.StartMultiplayerGame();
	}
	
	/// <summary>
	/// Raises nothing when no one is subscribed or args is null.
	/// </summary>
	protected void OnScreenDismissed( ScreenNavigationEventArgs args )
	{
		if( ScreenDismissed != null && args != null )
		{
			ScreenDismissed( this, args );
		}
	}
	
	/// <summary>
	/// Hides the retry button first so repeated taps cannot queue several start or connect attempts
	/// from this screen.
	/// </summary>
	public void RetryButtonSelected(  )
	{
		this.RetryButton.SetActiveRecursively( false );
		this.ConnectionStatusText.Text = "Retrying connection...";
		
		if( this._isHost )
		{
			//retry starting the server
			this._appController.StartServer();
		}
		else
		{
			//retry connecting to the server
			this._appController.ConnectToServer();
		}
	}
	#endregion

	#region Local Functions/Methods

	/// <summary>
	/// Shows the same track, IP and port lines for host and client, all taken from the server
	/// metadata.
	/// </summary>
	private void DisplayConnectionStatus(  )
	{
		//We will display the status of connection to server - if the host or the track, IP and Port , if its a client
		
		MultiplayerServerMetadata _serverData = this._multiplayerGameManager.ServerMetadata;
		
		//set up the track UI
		this.TrackText.Text = "Track : " + _serverData.Track.ToString();
		this.IPText.Text = "IP : " + _serverData.IPAddress;
		this.PortText.Text = "Port : " + _serverData.Port.ToString();
	}
	
	/// <summary>
	/// Rebuilds the whole list each time rather than patching it, so it always mirrors the given
	/// list; null entries are skipped and make no row.
	/// </summary>
	private void UpdateConnectedPlayersList( List<MultiplayerClientMetadata> _connectedPlayers  )
	{
		//clear list first
		this.ItemList.ClearList( true );
		
		int connectedPlayersCount = _connectedPlayers.Count;
		
		if( connectedPlayersCount == 0 )
		{
			//nothing to do here
		}
		else
		{
			for( int i = 0; i < connectedPlayersCount; i++ )
			{
				//create list item and update it based on connected player data
				if( _connectedPlayers[i] != null )
				{
					IUIListObject _listItem = this.ItemList.CreateItem( this.ConnectedPlayersItemPrefab );
					
					ConnectedPlayersDisplayDataController _itemDataController = ( ConnectedPlayersDisplayDataController )
						_listItem.gameObject.GetComponent( typeof( ConnectedPlayersDisplayDataController ) );

					//update the player name and vehicle
					string _playerNameText = _connectedPlayers[i].PlayerName;
					// The first test is implied by the second, so names of 11 to 13 characters are
					// shown in full; a 14-character name becomes its first 10 characters plus
					// "...", 13 in all.
					if( _playerNameText.Length > 10  && _playerNameText.Length > 13 )
					{
						_playerNameText = _playerNameText.Substring( 0 , 10 ) + "...";
					}
					
					_itemDataController.PlayerName = _playerNameText;
					_itemDataController.VehicleName = _connectedPlayers[i].SelectedVehicleType.ToString();
				}	
			}	
		}
	}
	
	/// <summary>
	/// The host's race button is enabled only when the count exactly equals the maximum; any other
	/// count, including more than the maximum, disables it. Example: 2 of 4 connected shows
	/// "Waiting for 2 player(s) to connect...".
	/// </summary>
	private void UpdateWaitingTextAndRaceButton( int connectedPlayersCount , int maxPlayersAllowed )
	{	
		if( connectedPlayersCount == maxPlayersAllowed )
		{
			//enable the start button on the host
			if( this._isHost )
			{
				// The Idle and Disabled states are paired with controlIsEnabled so the button looks
				// and acts enabled or disabled together.
				this.RaceButton.SetState((int)Global.ButtonState.Idle);
				this.RaceButton.controlIsEnabled = true;
				this.WaitingText.gameObject.SetActiveRecursively( false );
			}
			else
			{
				//show the waiting text on the client
				this.WaitingText.gameObject.SetActiveRecursively( true );
				this.WaitingText.Text = "Waiting for the host to start the race...";

			}
		}
		else
		{
			//disable the start button on the host
			if( this._isHost )
			{
				this.RaceButton.SetState((int)Global.ButtonState.Disabled);
				this.RaceButton.controlIsEnabled = false;
			}

			//update the waiting text UI
			this.WaitingText.gameObject.SetActiveRecursively( true );
			this.WaitingText.Text = "Waiting for " + ( maxPlayersAllowed - connectedPlayersCount ) + " player(s) to connect...";
		}
	}
	#endregion

	#region Animation Coroutines

	/// <summary>
	/// Waits for the entry animation before starting the server or connecting, so status text set
	/// by early network events is not hidden by the animation.
	/// </summary>
	private IEnumerator ConnectedPlayersScreenBringInHelper( ) 
	{
		//reset the list
		this.ItemList.slider.Value = 0.0f;
		
		//start the animation
		iTweenEvent.GetEvent( this.ConnectedPlayersScreen , "ConnectedPlayersScreenBringInAnim" ).Play();
		
		//wait for a while to let the animation play
		yield return new WaitForSeconds( 0.3f );
		
		// Read after the delay; the manager is fetched fresh each time the screen is brought in.
		this._multiplayerGameManager = this._appController.MultiplayerGameManager;
		
		// Back during the delay has already left the screen, so nothing is started for it.
		if( !this._isVisible )
		{
			yield break;
		}
		
		// Start the server or connect to server
		this.ConnectionStatusText.Text = "Connecting...";
		
		this.TrackText.Text = string.Empty;
		this.IPText.Text = string.Empty;
		this.PortText.Text = string.Empty;
		
		this.WaitingText.Text = "Waiting for players to connect...";
		
		// Setup the meta data and subscribe to events
		if( this._appController != null )
		{
			if( this._isHost )
			{
				// Subscribe to the server's events
				this._multiplayerGameManager.Server_ServerStarted += new EventHandler<EventArgs>(Server_ServerStarted);
				this._multiplayerGameManager.Server_StartServerFailed += new EventHandler<EventArgs>(Server_StartServerFailed);
				this._multiplayerGameManager.Server_ConnectionDisconnected += new EventHandler<EventArgs>(Server_ConnectionDisconnected);
				this._multiplayerGameManager.Server_PlayerConnected += new EventHandler<EventArgs>(Server_PlayerConnected);
				this._multiplayerGameManager.Server_PlayerDisconnected += new EventHandler<PlayerDisconnectedEventArgs>(Server_PlayerDisconnected);
				this._multiplayerGameManager.Server_PrepareForGame += new EventHandler<EventArgs>(Server_PrepareForGame);
				// The host's race button stays disabled until the lobby fills;
				// UpdateWaitingTextAndRaceButton is what enables it.
				this._appController.StartServer();
				
				//enable ui on host who creates the server
				//at the start Disable the start button on the host
				this.RaceButton.SetState((int)Global.ButtonState.Disabled);
				this.RaceButton.controlIsEnabled = false;
			}
			else
			{
				//Subscribe to the client's events
				this._multiplayerGameManager.Client_ConnectedToServer += new EventHandler<EventArgs>(Client_ConnectedToServer);
				this._multiplayerGameManager.Client_ConnectToServerFailed += new EventHandler<EventArgs>(Client_ConnectToServerFailed);
				this._multiplayerGameManager.Client_ConnectionDisconnected += new EventHandler<EventArgs>(Client_ConnectionDisconnected);
				this._multiplayerGameManager.Client_PlayerConnected += new EventHandler<EventArgs>(Client_PlayerConnected);
				this._multiplayerGameManager.Client_PlayerDisconnected += new EventHandler<PlayerDisconnectedEventArgs>(Client_PlayerDisconnected);
				this._multiplayerGameManager.Client_PrepareForGame += new EventHandler<EventArgs>(Client_PrepareForGame);
				this._appController.ConnectToServer();
				
				//enable ui on client who joins the game created by the host
				//we dont want the client to see the xRace button - as he can't start the game at his wish.
				this.RaceButton.gameObject.SetActiveRecursively( false );
				
				
			}
		}
		
		//make sure retry is off at the start
		this.RetryButton.SetActiveRecursively( false );
	}

	/// <summary>
	/// Marks the screen not visible at once, while the out animation and the event wait about 0.3
	/// seconds in the coroutine.
	/// </summary>
	private void DismissConnectedPlayersScreen( ScreenItem ToScreen ) 
	{
		StartCoroutine( "RaiseScreenDismissedEventWithDelay" , ToScreen );
		//we are done
		this._isVisible = false;
	}

	private IEnumerator RaiseScreenDismissedEventWithDelay( ScreenItem ToScreen ) 
	{
		iTweenEvent.GetEvent( this.ConnectedPlayersScreen , "ConnectedPlayersScreenOutAnim" ).Play();
		yield return new WaitForSeconds( 0.3f );
		
		//unsubscribe from the events and stop the service if its host
		if( this._isHost )
		{
			this._appController.StopAdvertisingService();
			
			// UnSubscribe to the server's events
			this._multiplayerGameManager.Server_ServerStarted -= new EventHandler<EventArgs>(Server_ServerStarted);
			this._multiplayerGameManager.Server_StartServerFailed -= new EventHandler<EventArgs>(Server_StartServerFailed);
			this._multiplayerGameManager.Server_ConnectionDisconnected -= new EventHandler<EventArgs>(Server_ConnectionDisconnected);
			this._multiplayerGameManager.Server_PlayerConnected -= new EventHandler<EventArgs>(Server_PlayerConnected);
			this._multiplayerGameManager.Server_PlayerDisconnected -= new EventHandler<PlayerDisconnectedEventArgs>(Server_PlayerDisconnected);
			this._multiplayerGameManager.Server_PrepareForGame -= new EventHandler<EventArgs>(Server_PrepareForGame);
		}
		else
		{
			//Unsubscribe to the client's events
			this._multiplayerGameManager.Client_ConnectedToServer -= new EventHandler<EventArgs>(Client_ConnectedToServer);
			this._multiplayerGameManager.Client_ConnectToServerFailed -= new EventHandler<EventArgs>(Client_ConnectToServerFailed);
			this._multiplayerGameManager.Client_ConnectionDisconnected -= new EventHandler<EventArgs>(Client_ConnectionDisconnected);
			this._multiplayerGameManager.Client_PlayerConnected -= new EventHandler<EventArgs>(Client_PlayerConnected);
			this._multiplayerGameManager.Client_PlayerDisconnected -= new EventHandler<PlayerDisconnectedEventArgs>(Client_PlayerDisconnected);
			this._multiplayerGameManager.Client_PrepareForGame -= new EventHandler<EventArgs>(Client_PrepareForGame);
		}
		
		// The screen is hidden before the event is raised, so the next screen can be shown by the
		// listener without overlap.
		this.ConnectedPlayersScreen.SetActiveRecursively( false );

		
		// Build the event
		_screenNavEventArgs.FromScreen = ScreenItem.ConnectedPlayersScreen;
		_screenNavEventArgs.ToScreen = ToScreen;
		OnScreenDismissed( _screenNavEventArgs );
	}
	#endregion
	
	#region External Call Methods
	
	/// <summary>
	/// Entry point: sets the role and visibility before the coroutine reads _isHost.
	/// </summary>
	public void BringInConnectedPlayersScreen( bool isHost )
	{
		this._isHost = isHost;
		this._isVisible = true;
		
		this.ConnectedPlayersScreen.SetActiveRecursively( true );
		
		//clear the item list
		this.ItemList.ClearList( true );
		
		//start the coroutine which corresponds to the animation frames of this screen
		StartCoroutine( "ConnectedPlayersScreenBringInHelper" );
	}
	#endregion
}
