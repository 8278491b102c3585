/*
 * Listens to a multiplayer game manager's server-side and client-side events and keeps a status
 * string and a local copy of the player list up to date. Start registers every handler, so
 * mpManager and mpVehicleController must be assigned before Start runs. Most handlers overwrite
 * _status and then refill _connectedPlayers from the manager's list. Disconnect events ask the
 * vehicle manager to destroy vehicles. Prepare-for-game events run SpawnVehicles and then call
 * ReadyForGame on the manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiplayerTester : MonoBehaviour
{
    /// <summary>
    /// Start subscribes to this manager's events with no null check, and every handler below reads
    /// its ServerMetadata, ClientMetadata or ConnectedPlayers.
    /// </summary>
    public MultiplayerGameManager mpManager;
    /// <summary>
    /// Disconnect handlers call this to destroy one network vehicle by player id, or the local
    /// vehicle plus all network vehicles.
    /// </summary>
    public MultiplayerVehicleManager mpVehicleController;

    /// <summary>
    /// Set true in Server_PlayerConnected once the connected count equals the maximum. Only
    /// Server_ConnectionDisconnected sets it back to false.
    /// </summary>
    private bool _allPlayersConnected = false;

    /// <summary>
    /// Captured in Server_ServerStarted or Client_ConnectedToServer and null until then.
    /// Server_PlayerConnected reads the server snapshot, and SpawnVehicles reads the client
    /// snapshot's PlayerId.
    /// </summary>
    private MultiplayerServerMetadata _serverMetadata = null;
    private MultiplayerClientMetadata _clientMetadata = null;

    private VehicleCameraController _cameraController = null;

    /// <summary>
    /// Each handler replaces the whole text, so only the most recent event's message is kept.
    /// </summary>
    private string _status = "Waiting...";
    private string _serverIPAddress = string.Empty;
    private string _serverPort = string.Empty;
    private int _maxPlayers = 2;

    /// <summary>
    /// Every handler clears this list and re-adds all of mpManager.ConnectedPlayers rather than
    /// adding or removing a single entry, so after each event it matches the manager's list in the
    /// same order.
    /// </summary>
    private List<MultiplayerClientMetadata> _connectedPlayers = new List<MultiplayerClientMetadata>();
    
    void Start()
    {
        // Server-side handlers. Both the server and client sets are registered unconditionally, so
        // one component serves a host or a client.
        this.mpManager.Server_ServerStarted += new System.EventHandler<System.EventArgs>(Server_ServerStarted);
        this.mpManager.Server_StartServerFailed += new System.EventHandler<System.EventArgs>(Server_StartServerFailed);
        this.mpManager.Server_PlayerConnected += new System.EventHandler<System.EventArgs>(Server_PlayerConnected);
        this.mpManager.Server_PlayerDisconnected += new System.EventHandler<PlayerDisconnectedEventArgs>(Server_PlayerDisconnected);
        this.mpManager.Server_ConnectionDisconnected += new System.EventHandler<System.EventArgs>(Server_ConnectionDisconnected);
        this.mpManager.Server_PrepareForGame += new System.EventHandler<System.EventArgs>(Server_PrepareForGame);
        this.mpManager.Server_StartGame += new System.EventHandler<System.EventArgs>(Server_StartGame);
        this.mpManager.Server_GamePaused += new System.EventHandler<System.EventArgs>(Server_GamePaused);
        this.mpManager.Server_GameResumed += new System.EventHandler<System.EventArgs>(Server_GameResumed);

        // Client-side handlers. Only the client set receives per-vehicle position and race-result
        // events.
        this.mpManager.Client_ConnectedToServer += new System.EventHandler<System.EventArgs>(Client_ConnectedToServer);
        this.mpManager.Client_ConnectToServerFailed += new System.EventHandler<System.EventArgs>(Client_ConnectToServerFailed);
        this.mpManager.Client_ConnectionDisconnected += new System.EventHandler<System.EventArgs>(Client_ConnectionDisconnected);
        this.mpManager.Client_PlayerConnected += new System.EventHandler<System.EventArgs>(Client_PlayerConnected);
        this.mpManager.Client_PlayerDisconnected += new System.EventHandler<PlayerDisconnectedEventArgs>(Client_PlayerDisconnected);
        this.mpManager.Client_PrepareForGame += new System.EventHandler<System.EventArgs>(Client_PrepareForGame);
        this.mpManager.Client_StartGame += new System.EventHandler<System.EventArgs>(Client_StartGame);
        this.mpManager.Client_VehiclePositionReceived += new System.EventHandler<VehiclePositionEventArgs>(Client_VehiclePositionReceived);
        this.mpManager.Client_GamePaused += new System.EventHandler<System.EventArgs>(Client_GamePaused);
        this.mpManager.Client_GameResumed += new System.EventHandler<System.EventArgs>(Client_GameResumed);
        this.mpManager.Client_RaceResultsReceived += new System.EventHandler<RaceResultsEventArgs>(Client_RaceResultsReceived);
        // GetComponent returns null when the main camera has no VehicleCameraController.
        this._cameraController = Camera.mainCamera.GetComponent<VehicleCameraController>();
    }

    void Update()
    {
    }

    void OnGUI() 
    {
    }

    private void SpawnVehicles()
    {
        Vector3 spawnPoint = Vector3.zero;
        // Sorts the manager's own list in place, so every other reader of ConnectedPlayers sees
        // the new order. PlayerId is compared as a string, so ids "9", "10", "2" sort as "10",
        // "2", "9".
        this.mpManager.ConnectedPlayers.Sort(SortPlayersById); // sort by ID
        foreach (MultiplayerClientMetadata client in this.mpManager.ConnectedPlayers)
        {
            // Dereferences _clientMetadata, so one of the connect handlers must have run before
            // the game is prepared.
            if (client.PlayerId == this._clientMetadata.PlayerId)
            {
            }
            // The offset grows by 5 after each player. The players at sorted positions 0, 1 and 2
            // see x = 0, 5 and 10 at their check.
            spawnPoint.x += 5;
        }
    }

    private int SortPlayersById(MultiplayerClientMetadata x, MultiplayerClientMetadata y)
    {
        // Uses string CompareTo, which orders ids character by character rather than by numeric
        // value.
        return x.PlayerId.CompareTo(y.PlayerId);
    }

    void Server_ServerStarted(object sender, System.EventArgs args) 
    { 
        MultiplayerServerMetadata server = this.mpManager.ServerMetadata;
        // Builds a message of the form "Server Started ip:port, track, connected/maximum" from the
        // server metadata.
        this._status = "Server Started " + server.IPAddress + ":" + server.Port + ", " + server.Track + ", " + server.PlayersConnected + "/" + server.MaximumPlayersAllowed;
        // Keeps both snapshots, so SpawnVehicles can later match the local client's PlayerId
        // against the sorted list.
        this._serverMetadata = this.mpManager.ServerMetadata;
        this._clientMetadata = this.mpManager.ClientMetadata;
        this._connectedPlayers.Clear();
        foreach (MultiplayerClientMetadata client in this.mpManager.ConnectedPlayers)
        {
            this._connectedPlayers.Add(client);
        }
    }

    void Server_StartServerFailed(object sender, System.EventArgs e) 
    {
        this._status = "Start Server Failed";
    }

    void Server_PlayerDisconnected(object sender, PlayerDisconnectedEventArgs e) 
    {
        this._status = "Player Disconnected";
        this._connectedPlayers.Clear();
        foreach (MultiplayerClientMetadata client in this.mpManager.ConnectedPlayers)
        {
            this._connectedPlayers.Add(client);
        }

        // Removes the departed player's network vehicle. DestroyVehicleById ignores ids that have
        // no entry.
        this.mpVehicleController.DestroyVehicleById(e.Player.PlayerId);
    }

    void Server_PlayerConnected(object sender, System.EventArgs e) 
    {
        this._status = "Player Connected";
        this._connectedPlayers.Clear();
        foreach (MultiplayerClientMetadata client in this.mpManager.ConnectedPlayers)
        {
            this._connectedPlayers.Add(client);
        }
        // Requires Server_ServerStarted to have set _serverMetadata first. With
        // MaximumPlayersAllowed = 2, the flag flips when PlayersConnected reads 2, and an exact
        // equality check is used.
        if (this._serverMetadata.PlayersConnected == this._serverMetadata.MaximumPlayersAllowed)
        {
            this._allPlayersConnected = true;
        }
    }

    void Server_ConnectionDisconnected(object sender, System.EventArgs e) 
    { 
        
        this._status = "Connection Disconnected";
        // Losing the server connection clears the full-lobby flag, destroys the local vehicle, and
        // destroys every tracked network vehicle.
        this._allPlayersConnected = false;
        this.mpVehicleController.DestroyPlayerVehicle();
        this.mpVehicleController.DestroyAllNetworkVehicles();
    }

    void Server_PrepareForGame(object sender, System.EventArgs e) 
    { 
        // Spawning comes first, so local setup has finished before the manager is told this side
        // is ready.
        this.SpawnVehicles();
        this.mpManager.ReadyForGame();
    }

    void Server_StartGame(object sender, System.EventArgs e) {}

    void Server_GameResumed(object sender, System.EventArgs e)
    {
        this._status = "game resumed";
    }
    
    void Server_GamePaused(object sender, System.EventArgs e)
    {
        this._status = "game paused";
    }

    void Client_ConnectedToServer(object sender, System.EventArgs e) 
    {
        this._status = "Connected to Server";
        this._serverMetadata = this.mpManager.ServerMetadata;
        this._clientMetadata = this.mpManager.ClientMetadata;        
        this._connectedPlayers.Clear();
        foreach (MultiplayerClientMetadata client in this.mpManager.ConnectedPlayers)
        {
            this._connectedPlayers.Add(client);
        }
    }

    void Client_ConnectToServerFailed(object sender, System.EventArgs e) 
    { 
        this._status = "Connecting to Server Failed";
    }

    void Client_ConnectionDisconnected(object sender, System.EventArgs e) 
    { 
        // Same teardown as the server side, except that _allPlayersConnected is left unchanged.
        this._status = "Connection Disconnected";
        this.mpVehicleController.DestroyPlayerVehicle();
        this.mpVehicleController.DestroyAllNetworkVehicles();
    }

    void Client_PlayerConnected(object sender, System.EventArgs e) 
    { 
        this._status = "Player Connected"; 
        this._connectedPlayers.Clear(); 
        foreach (MultiplayerClientMetadata client in this.mpManager.ConnectedPlayers) 
        { 
            this._connectedPlayers.Add(client); 
        } 
    }

    void Client_PlayerDisconnected(object sender, PlayerDisconnectedEventArgs e) 
    { 
        // Refills the player list in the same way as the server-side handler, then destroys that
        // player's network vehicle by id.
        this._status = "Player Disconnected"; this._connectedPlayers.Clear(); 
        foreach (MultiplayerClientMetadata client in this.mpManager.ConnectedPlayers) 
        { 
            this._connectedPlayers.Add(client); 
        }

        this.mpVehicleController.DestroyVehicleById(e.Player.PlayerId);
    }

    void Client_PrepareForGame(object sender, System.EventArgs e) 
    { 
        this.SpawnVehicles();
        this.mpManager.ReadyForGame();
    }

    void Client_StartGame(object sender, System.EventArgs e) {}

    void Client_VehiclePositionReceived(object sender, VehiclePositionEventArgs e) 
    {
        // Only the race position from the event is shown.
        this._status = "Got vehicle pos " + e.RacePosition;
    }

    void Client_GamePaused(object sender, System.EventArgs e)
    {
        this._status = "game paused";
    }

    void Client_GameResumed(object sender, System.EventArgs e)
    {
        this._status = "game resumed";
    }

    void Client_RaceResultsReceived(object sender, RaceResultsEventArgs e) 
    { 
        // Reads only the first entry of RaceResults, so the list must contain at least one element
        // or the indexing throws.
        this._status = "Received " + e.RaceResults[0].PlayerId + ", " + e.RaceResults[0].PlayerName + e.RaceResults[0].RacePosition + ", " + e.RaceResults[0].RaceTime;
    }
}
