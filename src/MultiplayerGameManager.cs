using System;
using System.Net;
using System.Collections.Generic;
using LitJson;
using UnityEngine;


/// <summary>
/// Lives for the whole session and tracks players, readiness and game state on both host and
/// clients. One peer is either the server, which also plays, or a client. Events are split into
/// Server_ and Client_ so listeners only see the side they run on.
/// </summary>
public class MultiplayerGameManager : MonoBehaviour {

	// RPC constants
	private const int kPrivatePortRangeStart 	= 49152;
	/// <summary>
	/// Servers are given ports in the dynamic/private range 49152..65535, one after another, by
	/// GetFreePort.
	/// </summary>
	private const int kPrivatePortRangeEnd   	= 65535;
	
	// Event handlers for client specific events

	public event EventHandler<EventArgs> Client_ConnectToServerFailed;
	public event EventHandler<EventArgs> Client_ConnectedToServer;
	public event EventHandler<EventArgs> Client_ConnectionDisconnected;
	public event EventHandler<EventArgs> Client_PlayerConnected;
	public event EventHandler<PlayerDisconnectedEventArgs> Client_PlayerDisconnected;
	public event EventHandler<EventArgs> Client_PrepareForGame;
	public event EventHandler<EventArgs> Client_StartGame;
	public event EventHandler<VehicleMetadataEventArgs> Client_VehicleMetadataReceived;
	public event EventHandler<VehiclePositionEventArgs> Client_VehiclePositionReceived;
	public event EventHandler<EventArgs> Client_GamePaused;
	public event EventHandler<EventArgs> Client_GameResumed;
	public event EventHandler<RaceResultsEventArgs> Client_RaceResultsReceived;
	public event EventHandler<EventArgs> Client_ResetGame;
	
	public event EventHandler<EventArgs> Server_ServerStarted;
	public event EventHandler<EventArgs> Server_StartServerFailed;
	public event EventHandler<EventArgs> Server_PlayerConnected;
	public event EventHandler<PlayerDisconnectedEventArgs> Server_PlayerDisconnected;
	public event EventHandler<EventArgs> Server_ConnectionDisconnected;
	public event EventHandler<EventArgs> Server_PrepareForGame;
	public event EventHandler<EventArgs> Server_StartGame;
	public event EventHandler<VehicleMetadataEventArgs> Server_VehicleMetadataReceived;
	public event EventHandler<EventArgs> Server_GamePaused;
	public event EventHandler<EventArgs> Server_GameResumed;
	public event EventHandler<RaceResultsEventArgs> Server_RaceResultsReceived;
	public event EventHandler<EventArgs> Server_ResetGame;
	
	// Server data
	private MultiplayerServerMetadata 			_serverMetadata;
	
	// Local client data
	private MultiplayerClientMetadata 			_clientMetadata;
	private MultiplayerClientMetadata 			_aiVehicleMetadata;
	private bool								_includeAIVehicle;
	private List<MultiplayerClientMetadata> 	_connectedPlayers;
	private List<NetworkPlayer>					_connectedNetworkPlayers;

	
	/// <summary>
	/// Next port to hand out. It starts at 49152 and goes up by one for each StartServer in this
	/// process.
	/// </summary>
	private int _nextServerPort = kPrivatePortRangeStart;
	private int _numberOfPlayersReady = 0;
	
	#region Unity Mono behaviors
	
	void Awake() {
		// Keeps connections and player lists alive across scene loads, since the race runs in a
		// different scene from the lobby.
		DontDestroyOnLoad(this);
	}
	
	// Use this for initialization
	void Start() {
		// Builds empty lists and metadata objects. Network callbacks dereference these without
		// null checks, so Start has to run before any of them.
		this.Reset();
	}
	
	// Update is called once per frame
	void Update() {
	}
	
	/// <summary>
	/// The host counts itself, and the bot if there is one, in PlayersConnected and
	/// _connectedPlayers. A lobby with a bot therefore starts at 2 before any remote player joins.
	/// </summary>
	void OnServerInitialized() {
		
		// The server is (by definition!) a client to the server...so other players may still wish to know its information
		_serverMetadata.IPAddress = Network.player.ipAddress;
		_serverMetadata.Port = Network.player.port;
		
		// The server is a connected player. Bump the playersConnected counter
		_serverMetadata.PlayersConnected++;
		
		// Also setup the client metadata in case this is a multiplayer game
		_clientMetadata.IPAddress = Network.player.ipAddress;
		_clientMetadata.Port = Network.player.port;
		_connectedPlayers.Add(_clientMetadata);
		
		if (_includeAIVehicle) {
			_aiVehicleMetadata.IPAddress = Network.player.ipAddress;
			_aiVehicleMetadata.Port = Network.player.port;
			_connectedPlayers.Add(_aiVehicleMetadata);
			
			// Also bump the players connected counter here
			_serverMetadata.PlayersConnected++;
		}
		
		this.OnServer_ServerStarted(EventArgs.Empty);
	}
	
	void OnPlayerConnected(NetworkPlayer player) {
		// The full check counts the host, the bot and every admitted player, including one whose
		// connect notification has not arrived yet. The bot takes one of the MaximumPlayersAllowed
		// slots.
		if (_connectedNetworkPlayers.Count + (_includeAIVehicle ? 2 : 1) == _serverMetadata.MaximumPlayersAllowed) {
			// Prevent the player from getting in
			Network.CloseConnection(player, true);
		}
		else {
			// Send the server metadata to the player
			string serverMetadataJson = JsonMapper.ToJson(_serverMetadata);
			// The metadata goes before the player list because RPC_NotifyConnectedPlayers
			// overwrites PlayersConnected on the server metadata the client has just received.
			networkView.RPC("RPC_NotifyServerMetadata", player, serverMetadataJson);
			
			// We also tell the player who is already connected to the server
			string connectedPlayers = JsonMapper.ToJson(_connectedPlayers);
			networkView.RPC("RPC_NotifyConnectedPlayers", player, connectedPlayers);
			
			// Keep track of network player
			_connectedNetworkPlayers.Add(player);
		}
	}
	
	void OnPlayerDisconnected(NetworkPlayer player) {
		
		// We first clean up any RPCs that the player might have done
		Network.RemoveRPCs(player);
		_connectedNetworkPlayers.Remove(player);
		
		// We now find the player that disconnected
		MultiplayerClientMetadata matchingPlayer = null;
		// Identifies the leaver by endpoint, since NetworkPlayer carries no PlayerId. The bot
		// shares the host endpoint but is never disconnected, so it is never matched here.
		foreach (MultiplayerClientMetadata client in _connectedPlayers) {
			if (client.IPAddress == player.ipAddress && client.Port == player.port) {
				matchingPlayer = client;
				break;
			}
		}
		
		if (matchingPlayer != null) {
			// Inform the other clients about this player disconnecting. We have to use the NetworkView here because we want the RPC called at all the clients, not just the server.
			string playerJson = JsonMapper.ToJson(matchingPlayer);
			// RPCMode.Others does not invoke the method locally, so the host runs it directly
			// below to update its own list and raise the server event.
			networkView.RPC("RPC_NotifyPlayerDisconnected", RPCMode.Others, playerJson);
			
			if (IsServer()) {
				// In addition, we are also the server, so we'll have to manually call this method (so server specific logic is executed)
				RPC_NotifyPlayerDisconnected(playerJson);
			}
		}
	}
	
	void OnDisconnectedFromServer(NetworkDisconnection info) {
		
		// Cleanup
		this.Reset();
		
		// Reset does not change Network.isServer, so this still reports the role held before the
		// disconnect.
		if (Network.isServer) {
			this.OnServer_ConnectionDisconnected(EventArgs.Empty);
		}
		else {
			this.OnClient_ConnectionDisconnected(EventArgs.Empty);
		}
	}
	
	void OnFailedToConnect(NetworkConnectionError error) {
		this.OnClient_ConnectToServerFailed(EventArgs.Empty);
	}
	
	void OnConnectedToServer() {
		
		// Inform other players about us connecting. We have to use the NetworkView here because we want the RPC called at all the clients, not just the server.
		_clientMetadata.IPAddress = Network.player.ipAddress;
		_clientMetadata.Port = Network.player.port;
		
		string clientInfo = JsonMapper.ToJson(_clientMetadata);
		// Goes to Others so the server and every other client each add this player and raise their
		// PlayerConnected event.
		networkView.RPC("RPC_NotifyPlayerConnected", RPCMode.Others, clientInfo);
		
		// Keep track of the connections locally
		_connectedPlayers.Add(_clientMetadata);
	}
	#endregion
	
	#region Properties
	public MultiplayerServerMetadata ServerMetadata {
		get { return _serverMetadata; }
	}
	
	public MultiplayerClientMetadata ClientMetadata {
		get { return _clientMetadata; }
	}
	
	public MultiplayerClientMetadata AIMetadata {
		get { return _aiVehicleMetadata; }
	}
	
	public bool IsAIActive {
		get { return _includeAIVehicle; }
	}
	
	public List<MultiplayerClientMetadata> ConnectedPlayers {
		get { return _connectedPlayers; }
	}
	#endregion
	#region Server methods
	public void StartServer(TrackType track, 
							TrackDifficultyLevel trackDifficulty, 
							int maximumPlayersAllowed, 
							string playerName, 
							VehicleType selectedVehicleType, 
							VehicleColor selectedVehicleColor, 
							bool includeAI) {
        // Set before Reset, because Reset only rebuilds _aiVehicleMetadata when this flag is on.
        _includeAIVehicle = includeAI;
		
		this.Reset();
		
		_serverMetadata.Track = track;
		_serverMetadata.TrackDifficulty = trackDifficulty;
		_serverMetadata.MaximumPlayersAllowed = maximumPlayersAllowed;
		_serverMetadata.PlayersConnected = 0;
		
		_clientMetadata.PlayerName = playerName;
		_clientMetadata.SelectedVehicleType = selectedVehicleType;
		_clientMetadata.SelectedVehicleColor = selectedVehicleColor;
		_clientMetadata.PlayerId = System.Guid.NewGuid().ToString();
		
		if (_includeAIVehicle) {
			_aiVehicleMetadata.PlayerName = "Bot";
            // Random.Range with ints excludes the upper bound, so the bot's type is 1..9 and its
            // color is 1..3.
            _aiVehicleMetadata.SelectedVehicleType = (VehicleType)UnityEngine.Random.Range(1, 10);
            _aiVehicleMetadata.SelectedVehicleColor = (VehicleColor)UnityEngine.Random.Range(1, 4);
			_aiVehicleMetadata.PlayerId = System.Guid.NewGuid().ToString();
		}
		
		// 32 is the transport connection limit. The game's player cap is enforced separately in
		// OnPlayerConnected. The final false turns off NAT punchthrough.
		NetworkConnectionError connectionError = Network.InitializeServer(32, GetFreePort(), false);
		if (connectionError != NetworkConnectionError.NoError) {
			this.OnServer_StartServerFailed(EventArgs.Empty);
		}
	}
	
	public void StopServer() {
		Network.Disconnect();
	}
	
	#endregion
	
	#region Server and Client methods
	public void DisconnectFromServer() {
		Network.Disconnect();
	}
	
	public bool IsServerRunning() {
		return (Network.peerType == NetworkPeerType.Server);
	}
	
	public bool IsServer() {
		return (Network.peerType == NetworkPeerType.Server);
	}
	#endregion
	
	#region Client methods
	public void ConnectToServer(MultiplayerNetworkNode serverNode, 
								string playerName, 
								VehicleType selectedVehicleType, 
								VehicleColor selectedVehicleColor) {
		
		_clientMetadata.PlayerName = playerName;
		_clientMetadata.SelectedVehicleType = selectedVehicleType;
		_clientMetadata.SelectedVehicleColor = selectedVehicleColor;
		_clientMetadata.PlayerId = System.Guid.NewGuid().ToString();
		
		// A NoError result only means the attempt started. A failure reported later arrives
		// through OnFailedToConnect, which raises the same event.
		NetworkConnectionError connectionError = Network.Connect(serverNode.IPAddress, serverNode.Port);
		if (connectionError != NetworkConnectionError.NoError) {
			this.OnClient_ConnectToServerFailed(EventArgs.Empty);
		}
	}
	
	public void StartMultiplayerGame() {
		// The host raises its own prepare event, because an RPC sent to Others is not delivered
		// back to the sender.
		this.OnServer_PrepareForGame(EventArgs.Empty);
		
		// Send out an RPC to all the clients telling them to prepare for the game
		networkView.RPC("RPC_NotifyPrepareForGame", RPCMode.Others);
	}
	
	/// <summary>
	/// Clients forward readiness to the server, which counts it through RPC_NotifyReadyForGame.
	/// Only the server's counter decides when the game starts.
	/// </summary>
	public void ReadyForGame() {
		if (IsServer()) {
			_numberOfPlayersReady++;
			
			// If we have AI involved, then the AI's handling of game logic might be tuned differently than the other players, which 
			// means that the AI will be ready before the other players are. So we do a check here.
			if (_includeAIVehicle) {
				// The bot never calls this method, so with a bot the game starts once all humans
				// are ready. For example, with a maximum of 4, the third ready call starts it and
				// the counter is bumped to 4 for the bot.
				if (_numberOfPlayersReady == _serverMetadata.MaximumPlayersAllowed - 1) {
					_numberOfPlayersReady++;
					this.OnServer_StartGame(EventArgs.Empty);
					
					// Send out RPC to notify clients that the game should be started
					networkView.RPC("RPC_NotifyStartGame", RPCMode.Others);
				}
			}
			else {
				// Start fires only when the count exactly equals the maximum. A lobby that has
				// fewer players than MaximumPlayersAllowed never reaches this.
				if (_numberOfPlayersReady == _serverMetadata.MaximumPlayersAllowed) {
					this.OnServer_StartGame(EventArgs.Empty);
					
					// Send out RPC to notify clients that the game should be started
					networkView.RPC("RPC_NotifyStartGame", RPCMode.Others);
				}
			}
		}
		else {
			networkView.RPC("RPC_NotifyReadyForGame", RPCMode.Server);
		}
	}
	
	/// <summary>
	/// Clearing the ready count lets the next round go through the same ready-then-start sequence.
	/// </summary>
	public void ResetGame() {
		
		// Reset the ready counter
		_numberOfPlayersReady = 0;
		
		this.OnServer_ResetGame(EventArgs.Empty);
		
		// Send out an RPC to the clients telling them to reset the game state
		networkView.RPC("RPC_ResetGame", RPCMode.Others);
	}
	
	#endregion
	
	#region Server and Client methods
	public void SendVehicleData(MultiplayerVehicleMetadata data) {
		
		// Json friendly
		networkView.RPC("RPC_SendVehicleData", RPCMode.Others, JsonMapper.ToJson(data.ToJsonFriendly()));
	}
	
	public void SendVehiclePosition(string playerId, int racePosition) {
		
		// Find client metadata matching the id
		MultiplayerClientMetadata clientMetadata = null;
		// The playerId has to belong to someone in ConnectedPlayers, otherwise nothing is sent.
		foreach (MultiplayerClientMetadata client in this.ConnectedPlayers) {
			if (client.PlayerId == playerId) {
				clientMetadata = client;
				break;
			}
		}
		
		// Find the matching network player
		if (clientMetadata != null) {
			// Starts out as a default NetworkPlayer. If no tracked connection has the matching
			// endpoint, the RPC is addressed to that default value.
			NetworkPlayer networkPlayer = new NetworkPlayer();
			foreach (NetworkPlayer player in _connectedNetworkPlayers) {
				if (player.ipAddress.CompareTo(clientMetadata.IPAddress) == 0 && player.port == clientMetadata.Port) {
					networkPlayer = player;
					break;
				}
			}
			
			networkView.RPC("RPC_SendVehiclePosition", networkPlayer, racePosition);
		}
	}
	
	public void PauseGame() {
		networkView.RPC("RPC_PauseGame", RPCMode.Others);
	}
	
	public void ResumeGame() {
		networkView.RPC("RPC_ResumeGame", RPCMode.Others);
	}

	/// <summary>
	/// The sender raises the server event itself, because the RPC below only reaches the other
	/// peers.
	/// </summary>
	public void SendRaceResults(List<MultiplayerRaceResultEntry> raceResult) {
		
		// Doesn't need an RPC but we need to make sure the server is informed also
		this.OnServer_RaceResultsReceived(new RaceResultsEventArgs(raceResult));
		
		// Convert to json string
		string gameResultJson = JsonMapper.ToJson(raceResult);
		networkView.RPC("RPC_SendRaceResults", RPCMode.Others, gameResultJson);
	}

	#endregion
	
	#region RPCs
	[RPC]
	private void RPC_NotifyPlayerConnected(string clientMetadataJson) {
		
		// Keep track of the connection
		MultiplayerClientMetadata client = JsonMapper.ToObject<MultiplayerClientMetadata>(clientMetadataJson);
		_connectedPlayers.Add(client);
		
		// Increment the counter
		_serverMetadata.PlayersConnected++;
		
		if (IsServer()) {
			this.OnServer_PlayerConnected(EventArgs.Empty);
		}
		else {
			this.OnClient_PlayerConnected(EventArgs.Empty);
		}
	}
	
	[RPC]
	private void RPC_NotifyPlayerDisconnected(string clientMetadataJson) {
		
		MultiplayerClientMetadata playerReceived = JsonMapper.ToObject<MultiplayerClientMetadata>(clientMetadataJson);
		
		// Find player matching the one notified
		MultiplayerClientMetadata clientMetadata = null;
		foreach (MultiplayerClientMetadata client in _connectedPlayers) {
			if (client.PlayerId == playerReceived.PlayerId) {
				clientMetadata = client;
				break;
			}
		}
		
		// Keep track of the player
		if (clientMetadata != null) {
			_connectedPlayers.Remove(clientMetadata);
			
			// Decrement the counter
			_serverMetadata.PlayersConnected--;
		}
		
		// Notify listeners about this player disconnecting
		PlayerDisconnectedEventArgs args = new PlayerDisconnectedEventArgs(clientMetadata);
		if (IsServer()) {
			this.OnServer_PlayerDisconnected(args);
		}
		else {
			this.OnClient_PlayerDisconnected(args);
		}
	}
	
	[RPC]
	private void RPC_NotifyServerMetadata(string serverMetadataJson) {
		_serverMetadata = JsonMapper.ToObject<MultiplayerServerMetadata>(serverMetadataJson);
	}
	
	[RPC]
	private void RPC_NotifyConnectedPlayers(string connectedPlayersJson) {
		List<MultiplayerClientMetadata> metadata = JsonMapper.ToObject<List<MultiplayerClientMetadata>>(connectedPlayersJson);
		foreach (MultiplayerClientMetadata clientMetadata in metadata) {
			// Contains uses MultiplayerClientMetadata.Equals, so entries are matched by PlayerId.
			// This stops the client's own entry being added twice when it is already in the list.
			if (!_connectedPlayers.Contains(clientMetadata)) {
				_connectedPlayers.Add(clientMetadata);
			}
		}
		
		// Reset counter
		_serverMetadata.PlayersConnected = _connectedPlayers.Count;
		this.OnClient_ConnectedToServer(EventArgs.Empty);
	}
	
	[RPC]
	private void RPC_NotifyPrepareForGame() {
		this.OnClient_PrepareForGame(EventArgs.Empty);
	}
	
	[RPC]
	private void RPC_NotifyReadyForGame() {
		this.ReadyForGame();
	}
	
	[RPC]
	private void RPC_NotifyStartGame() {
		this.OnClient_StartGame(EventArgs.Empty);
	}

	[RPC]
	void RPC_SendVehicleData(string vehicleMetadataJson) {
		// Vehicle data travels in a JSON-friendly form and is converted back into
		// MultiplayerVehicleMetadata here.
		MultiplayerVehicleMetadata_JsonFriendly data = JsonMapper.ToObject<MultiplayerVehicleMetadata_JsonFriendly>(vehicleMetadataJson);
		MultiplayerVehicleMetadata metadata = new MultiplayerVehicleMetadata(data);
		
		VehicleMetadataEventArgs args = new VehicleMetadataEventArgs(metadata);
		if (IsServer()) {
			this.OnServer_VehicleMetadataReceived(args);
		}
		else {
			this.OnClient_VehicleMetadataReceived(args);
		}
	}
	
	[RPC]
	void RPC_SendVehiclePosition(int racePosition) {
		// Only sent to one specific client by SendVehiclePosition, so only the client event is
		// raised.
		this.OnClient_VehiclePositionReceived(new VehiclePositionEventArgs(racePosition));
	}
	
	[RPC]
	void RPC_PauseGame() {
		if (IsServer()) {
			this.OnServer_GamePaused(EventArgs.Empty);
		}
		else {
			this.OnClient_GamePaused(EventArgs.Empty);
		}
	}
	
	[RPC]
	void RPC_ResetGame() {
		if (IsServer()) {
			this.OnServer_ResetGame(EventArgs.Empty);
		}
		else {
			this.OnClient_ResetGame(EventArgs.Empty);
		}
	}
	
	[RPC]
	void RPC_ResumeGame() {
		if (IsServer()) {
			this.OnServer_GameResumed(EventArgs.Empty);
		}
		else {
			this.OnClient_GameResumed(EventArgs.Empty);
		}
	}
	
	[RPC]
	private void RPC_SendRaceResults(string gameResultJson) {
		List<MultiplayerRaceResultEntry> raceResult = JsonMapper.ToObject<List<MultiplayerRaceResultEntry>>(gameResultJson);
		this.OnClient_RaceResultsReceived(new RaceResultsEventArgs(raceResult));
	}
	#endregion
	
	#region Private methods
	/// <summary>
	/// Vector3 cannot be mapped directly because its float fields do not map, so it is written and
	/// read through Vector3_JsonFriendly.
	/// </summary>
	private void SetupOptimizedJsonSerialization() {
		
		// Export Vector3
		ExporterFunc<Vector3> vector3Exporter = delegate(Vector3 obj, JsonWriter writer) {
			Vector3_JsonFriendly temp = new Vector3_JsonFriendly(obj);
			
			// We will manually serialize this object
			writer.Write(JsonMapper.ToJson(temp));
		};
		
		// Import Vector3
		ImporterFunc<string, Vector3> vector3Importer = delegate(string json) {
			Vector3_JsonFriendly temp = JsonMapper.ToObject<Vector3_JsonFriendly>(json);
			return temp.ToVector3();
		};
		
		
		// Register functions for JsonMapper
		JsonMapper.RegisterExporter<Vector3>(vector3Exporter);
		JsonMapper.RegisterImporter<string, Vector3>(vector3Importer);
	}
	
	private int GetFreePort() {
		int port = 0;
		// After 65535 this always returns 49152 without resetting the counter. From then on every
		// later call gives that same port.
		if (_nextServerPort > kPrivatePortRangeEnd) {
			port = kPrivatePortRangeStart;
		}
		else {
			port = _nextServerPort++;
		}
		
		return port;
	}
	
	private void Reset() {
		_serverMetadata = new MultiplayerServerMetadata();
		_clientMetadata = new MultiplayerClientMetadata();
		// When the flag is off, any earlier bot metadata object is left in place and still exposed
		// through AIMetadata.
		if (_includeAIVehicle) {
			_aiVehicleMetadata = new MultiplayerClientMetadata();
		}
		_connectedPlayers = new List<MultiplayerClientMetadata>();
		_connectedNetworkPlayers = new List<NetworkPlayer>();
		_numberOfPlayersReady = 0;
	}
	#endregion
	
	#region Event handlers
	protected void OnServer_StartServerFailed(EventArgs args) {
		if (Server_StartServerFailed != null) {
			Server_StartServerFailed(this, args);
		}
	}
	
	protected void OnServer_ServerStarted(EventArgs args) {
		if (Server_ServerStarted != null) {
			Server_ServerStarted(this, args);
		}
	}
	
	protected void OnServer_PlayerConnected(EventArgs args) {
		if (Server_PlayerConnected != null) {
			Server_PlayerConnected(this, args);
		}
	}
	
	protected void OnServer_PlayerDisconnected(PlayerDisconnectedEventArgs args) {
		if (Server_PlayerDisconnected != null) {
			Server_PlayerDisconnected(this, args);
		}
	}
	
	protected void OnServer_ConnectionDisconnected(EventArgs args) {
		if (Server_ConnectionDisconnected != null) {
			Server_ConnectionDisconnected(this, args);
		}
	}
	
	protected void OnServer_PrepareForGame(EventArgs args) {
		if (Server_PrepareForGame != null) {
			Server_PrepareForGame(this, args);
		}
	}
	
	protected void OnServer_ResetGame(EventArgs args) {
		if (Server_ResetGame != null) {
			Server_ResetGame(this, args);
		}
	}
	
	protected void OnServer_StartGame(EventArgs args) {
		if (Server_StartGame != null) {
			Server_StartGame(this, args);
		}
	}
	
	protected void OnServer_VehicleMetadataReceived(VehicleMetadataEventArgs args) {
		if (Server_VehicleMetadataReceived != null) {
			Server_VehicleMetadataReceived(this, args);
		}
	}
	
	protected void OnServer_GamePaused(EventArgs args) {
		if (Server_GamePaused != null) {
			Server_GamePaused(this, args);
		}
	}
	
	protected void OnServer_GameResumed(EventArgs args) {
		if (Server_GameResumed != null) {
			Server_GameResumed(this, args);
		}
	}
	
	protected void OnServer_RaceResultsReceived(RaceResultsEventArgs args) {
		if (Server_RaceResultsReceived != null) {
			Server_RaceResultsReceived(this, args);
		}
	}
	
	protected void OnClient_ConnectToServerFailed(EventArgs args) {
		if (Client_ConnectToServerFailed != null) {
			Client_ConnectToServerFailed(this, args);
		}
	}
	
	protected void OnClient_ConnectedToServer(EventArgs args) {
		if (Client_ConnectedToServer != null) {
			Client_ConnectedToServer(this, args);
		}
	}
	
	protected void OnClient_ConnectionDisconnected(EventArgs args) {
		if (Client_ConnectionDisconnected != null) {
			Client_ConnectionDisconnected(this, args);
		}
	}
	
	protected void OnClient_PlayerConnected(EventArgs args) {
		if (Client_PlayerConnected != null) {
			Client_PlayerConnected(this, args);
		}
	}
	
	protected void OnClient_PlayerDisconnected(PlayerDisconnectedEventArgs args) {
		if (Client_PlayerDisconnected != null) {
			Client_PlayerDisconnected(this, args);
		}
	}
	
	protected void OnClient_PrepareForGame(EventArgs args) {
		if (Client_PrepareForGame != null) {
			Client_PrepareForGame(this, args);
		}
	}
	
	protected void OnClient_StartGame(EventArgs args) {
		if (Client_StartGame != null) {
			Client_StartGame(this, args);
		}
	}
	
	protected void OnClient_ResetGame(EventArgs args) {
		if (Client_ResetGame != null) {
			Client_ResetGame(this, args);
		}
	}
	
	protected void OnClient_VehicleMetadataReceived(VehicleMetadataEventArgs args) {
		if (Client_VehicleMetadataReceived != null) {
			Client_VehicleMetadataReceived(this, args);
		}
	}
	
	protected void OnClient_VehiclePositionReceived(VehiclePositionEventArgs args) {
		if (Client_VehiclePositionReceived != null) {
			Client_VehiclePositionReceived(this, args);
		}
	}
	
	protected void OnClient_GamePaused(EventArgs args) {
		if (Client_GamePaused != null) {
			Client_GamePaused(this, args);
		}
	}
	
	protected void OnClient_GameResumed(EventArgs args) {
		if (Client_GameResumed != null) {
			Client_GameResumed(this, args);
		}
	}
	
	protected void OnClient_RaceResultsReceived(RaceResultsEventArgs args) {
		if (Client_RaceResultsReceived != null) {
			Client_RaceResultsReceived(this, args);
		}
	}
	#endregion
}
