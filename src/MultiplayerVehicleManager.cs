/*
 * Creates vehicles from prefabs chosen by VehicleType and keeps track of them. It tracks one local
 * player vehicle, one AI vehicle, and any number of network vehicles keyed by id. The player and
 * AI controllers raise VehicleStateUpdated, which forwards their parameters to the game manager's
 * SendVehicleData. Incoming metadata events from the game manager are routed to the matching
 * network vehicle's controller. Assigning the MultiplayerGameManager property is what subscribes
 * to those events, so it must happen before any vehicle sends or receives state.
 * UnregisterMultiplayerEventHandlers removes those subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiplayerVehicleManager : MonoBehaviour 
{
    // Local Player stuff
    private GameObject _playerVehicleGameObject;
    /// <summary>
    /// Set by SpawnPlayerVehicle. The state-update handler reads this controller's parameters to
    /// send them over the network.
    /// </summary>
    private NetworkVehicleController _playerNetworkVehicleController;

    // AI Stuff
    private GameObject _aiVehicleGameObject;
    /// <summary>
    /// Set by SpawnAIVehicle and read by the AI state-update handler, in the same way as the player
    /// controller.
    /// </summary>
    private NetworkVehicleController _aiNetworkVehicleController;

    // The multiplayer game manager should be set up before we get here
    private MultiplayerGameManager _mpGameManager;

    // Local Player prefabs
    public GameObject ATVPlayerPrefab;
    /// <summary>
    /// Network prefabs are used only by SpawnNetworkVehicle, and AI prefabs only by SpawnAIVehicle.
    /// </summary>
    public GameObject ATVNetworkPrefab;
    public GameObject ATVAIPrefab;

    public GameObject CombinePlayerPrefab;
    public GameObject CombineNetworkPrefab;
    public GameObject CombineAIPrefab;

    public GameObject DozerPlayerPrefab;
    public GameObject DozerNetworkPrefab;
    public GameObject DozerAIPrefab;

    public GameObject GardenPlayerPrefab;
    public GameObject GardenNetworkPrefab;
    public GameObject GardenAIPrefab;

    /// <summary>
    /// The Gator prefabs are the ones chosen for VehicleType.UTV in all three spawn methods.
    /// </summary>
    public GameObject GatorPlayerPrefab;
    public GameObject GatorNetworkPrefab;
    public GameObject GatorAIPrefab;

    public GameObject LargePlayerPrefab;
    public GameObject LargeNetworkPrefab;
    public GameObject LargeAIPrefab;

    public GameObject MediumPlayerPrefab;
    public GameObject MediumNetworkPrefab;
    public GameObject MediumAIPrefab;

    public GameObject SkidsteerPlayerPrefab;
    public GameObject SkidsteerNetworkPrefab;
    public GameObject SkidsteerAIPrefab;

    public GameObject SprayerPlayerPrefab;
    public GameObject SprayerNetworkPrefab;
    public GameObject SprayerAIPrefab;

    // Network Vehicles
    Dictionary<string, GameObject> _networkVehicles = new Dictionary<string, GameObject>();


    /// <summary>
    /// Assigning through these setters only replaces the reference. No VehicleStateUpdated handler
    /// is attached, unlike the spawn methods.
    /// </summary>
    public GameObject PlayerVehicleGameObject
    {
        get { return this._playerVehicleGameObject; }
        set { this._playerVehicleGameObject = value; }
    }
    public NetworkVehicleController PlayerNetworkVehicleController
    {
        get { return this._playerNetworkVehicleController; }
        set { this._playerNetworkVehicleController = value; }
    }

    public GameObject AIVehicleGameObject
    {
        get { return this._aiVehicleGameObject; }
        set { this._aiVehicleGameObject = value; }
    }
    public NetworkVehicleController AINetworkVehicleController
    {
        get { return this._aiNetworkVehicleController; }
        set { this._aiNetworkVehicleController = value; }
    }

    /// <summary>
    /// Replacing the dictionary means later lookups, resets and DestroyAllNetworkVehicles see only
    /// the new one. Objects in the old dictionary are not destroyed.
    /// </summary>
    public Dictionary<string, GameObject> NetworkVehicles
    {
        get { return this._networkVehicles; }
        set { this._networkVehicles = value; }
    }

    // Create and store a local version
    public MultiplayerGameManager MultiplayerGameManager
    {
        get { return this._mpGameManager; }
        set 
        {
            // Stores the manager first, because the state-update handlers call SendVehicleData on
            // it.
            this._mpGameManager = value;

            // Subscribe to the multiplayer game manager's events
            this._mpGameManager.Server_VehicleMetadataReceived += new System.EventHandler<VehicleMetadataEventArgs>(Server_VehicleMetadataReceived);
            this._mpGameManager.Client_VehicleMetadataReceived += new System.EventHandler<VehicleMetadataEventArgs>(Client_VehicleMetadataReceived);
        }
    }

    void Start() 
    {
    }
    
    void Update() 
    {
    }

    // Send the player and AI vehicle state to the multiplayer game manager
    private void PlayerNetworkVehicleController_VehicleStateUpdated(object sender, System.EventArgs e)
    {
        // Runs on every state update from the local vehicle. It needs the MultiplayerGameManager
        // property to have been assigned, or _mpGameManager is null.
        this._mpGameManager.SendVehicleData(this._playerNetworkVehicleController.GetVehicleParameters());
    }

    private void AINetworkVehicleController_VehicleStateUpdated(object sender, System.EventArgs e)
    {
        this._mpGameManager.SendVehicleData(this._aiNetworkVehicleController.GetVehicleParameters());
    }

    private void Server_VehicleMetadataReceived(object sender, VehicleMetadataEventArgs args)
    {
        // Server and client metadata follow the same path: look up the network vehicle by
        // VehicleId and pass the metadata to its controller.
        this.UpdateNetworkVehicleParameters(args.VehicleMetadata);
    }

    private void Client_VehicleMetadataReceived(object sender, VehicleMetadataEventArgs args)
    {
        this.UpdateNetworkVehicleParameters(args.VehicleMetadata);
    }

    public void SpawnPlayerVehicle(string vehicleId, VehicleType vehicleType, Vector3 position, Quaternion rotation)
    {
        // A VehicleType with no case leaves _playerVehicleGameObject as it was. If an earlier
        // vehicle exists, the block below then re-wires that earlier object.
        switch (vehicleType)
        {
            case VehicleType.ATV:
                this._playerVehicleGameObject = Instantiate(this.ATVPlayerPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.Combine:
                this._playerVehicleGameObject = Instantiate(this.CombinePlayerPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.Dozer:
                this._playerVehicleGameObject = Instantiate(this.DozerPlayerPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.GardenTractor:
                this._playerVehicleGameObject = Instantiate(this.GardenPlayerPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.LargeTractor:
                this._playerVehicleGameObject = Instantiate(this.LargePlayerPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.MediumTractor:
                this._playerVehicleGameObject = Instantiate(this.MediumPlayerPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.SkidSteer:
                this._playerVehicleGameObject = Instantiate(this.SkidsteerPlayerPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.Sprayer:
                this._playerVehicleGameObject = Instantiate(this.SprayerPlayerPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.UTV:
                this._playerVehicleGameObject = Instantiate(this.GatorPlayerPrefab, position, rotation) as GameObject;
                break;
        }

        if (this._playerVehicleGameObject != null)
        {
            this._playerNetworkVehicleController = this._playerVehicleGameObject.GetComponent<NetworkVehicleController>();
            this._playerNetworkVehicleController.VehicleId = vehicleId;
            // Player and AI vehicles get false, while SpawnNetworkVehicle sets true. This flag is
            // the only difference the controller is given between the roles.
            this._playerNetworkVehicleController.IsNetworkControlled = false;
            // Links the vehicle's state updates to SendVehicleData. Spawning again replaces the
            // tracked reference without destroying the earlier instance, so only the most recent
            // vehicle is tracked.
            this._playerNetworkVehicleController.VehicleStateUpdated += new System.EventHandler<System.EventArgs>(this.PlayerNetworkVehicleController_VehicleStateUpdated);
        }
    }

    public void SpawnAIVehicle(string vehicleId, VehicleType vehicleType, Vector3 position, Quaternion rotation)
    {
        // Mirrors SpawnPlayerVehicle but uses the AI prefabs, the AI fields and the AI
        // state-update handler.
        switch (vehicleType)
        {
            case VehicleType.ATV:
                this._aiVehicleGameObject = Instantiate(this.ATVAIPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.Combine:
                this._aiVehicleGameObject = Instantiate(this.CombineAIPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.Dozer:
                this._aiVehicleGameObject = Instantiate(this.DozerAIPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.GardenTractor:
                this._aiVehicleGameObject = Instantiate(this.GardenAIPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.LargeTractor:
                this._aiVehicleGameObject = Instantiate(this.LargeAIPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.MediumTractor:
                this._aiVehicleGameObject = Instantiate(this.MediumAIPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.SkidSteer:
                this._aiVehicleGameObject = Instantiate(this.SkidsteerAIPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.Sprayer:
                this._aiVehicleGameObject = Instantiate(this.SprayerAIPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.UTV:
                this._aiVehicleGameObject = Instantiate(this.GatorAIPrefab, position, rotation) as GameObject;
                break;
        }

        if (this._aiVehicleGameObject != null)
        {
            this._aiNetworkVehicleController = this._aiVehicleGameObject.GetComponent<NetworkVehicleController>();
            this._aiNetworkVehicleController.VehicleId = vehicleId;
            this._aiNetworkVehicleController.IsNetworkControlled = false;
            this._aiNetworkVehicleController.VehicleStateUpdated += new System.EventHandler<System.EventArgs>(this.AINetworkVehicleController_VehicleStateUpdated);
        }

    }

    public NetworkVehicleController SpawnNetworkVehicle(string vehicleId, VehicleType vehicleType, Vector3 position, Quaternion rotation)
    {
        // Both stay null when no case matches, so the caller gets null and nothing is added to the
        // dictionary.
        GameObject tempGameObject = null;
        NetworkVehicleController networkController = null;

        switch (vehicleType)
        {
            case VehicleType.ATV:
                tempGameObject = Instantiate(this.ATVNetworkPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.Combine:
                tempGameObject = Instantiate(this.CombineNetworkPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.Dozer:
                tempGameObject = Instantiate(this.DozerNetworkPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.GardenTractor:
                tempGameObject = Instantiate(this.GardenNetworkPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.LargeTractor:
                tempGameObject = Instantiate(this.LargeNetworkPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.MediumTractor:
                tempGameObject = Instantiate(this.MediumNetworkPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.SkidSteer:
                tempGameObject = Instantiate(this.SkidsteerNetworkPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.Sprayer:
                tempGameObject = Instantiate(this.SprayerNetworkPrefab, position, rotation) as GameObject;
                break;
            case VehicleType.UTV:
                tempGameObject = Instantiate(this.GatorNetworkPrefab, position, rotation) as GameObject;
                break;
        }

        // If spawning goes ok, add the game object to our dictionary
        if (tempGameObject != null)
        {
            // Dictionary.Add throws ArgumentException for an id that is already present. This
            // happens after Instantiate, so the new object stays in the scene untracked and the
            // exception reaches the caller.
            this._networkVehicles.Add(vehicleId, tempGameObject);
            
            // Send back the vehicle controller
            networkController = tempGameObject.GetComponent<NetworkVehicleController>();
            networkController.VehicleId = vehicleId;
            // No VehicleStateUpdated handler is attached here, so network vehicles do not send
            // their state back out.
            networkController.IsNetworkControlled = true;
        }

        // Returns null when the VehicleType had no case, so callers must check before using the
        // controller.
        return networkController;
    }

    public void ResetPlayerVehicle(Vector3 position, Quaternion rotation)
    {
        // Does nothing before a spawn or after DestroyPlayerVehicle has cleared the reference.
        if (this._playerVehicleGameObject != null)
        {
            this._playerVehicleGameObject.transform.position = position;
            this._playerVehicleGameObject.transform.rotation = rotation;
        }
    }

    public void ResetAIVehicle(Vector3 position, Quaternion rotation)
    {
        if (this._aiVehicleGameObject != null)
        {
            this._aiVehicleGameObject.transform.position = position;
            this._aiVehicleGameObject.transform.rotation = rotation;
        }
    }

    public void ResetNetworkVehicle(string playerId, Vector3 position, Quaternion rotation)
    {
        // Unknown ids are ignored. Keys are the vehicleId strings given to SpawnNetworkVehicle,
        // and the tester passes player ids as those keys.
        if (this._networkVehicles.ContainsKey(playerId))
        {
            // Calling gameObject on a GameObject returns the same object, so this moves the
            // tracked vehicle directly.
            this._networkVehicles[playerId].gameObject.transform.position = position;
            this._networkVehicles[playerId].gameObject.transform.rotation = rotation;
        }
    }

    public void DestroyVehicleById(string vehicleId)
    {
        GameObject tempNetworkGameObject;
        // TryGetValue makes an unknown id a no-op. Only network vehicles are searched, so the
        // player or AI vehicle id has no effect here.
        if (this._networkVehicles.TryGetValue(vehicleId, out tempNetworkGameObject))
        {
            this._networkVehicles.Remove(vehicleId);
            // The dictionary entry is removed immediately, while Unity destroys the object at the
            // end of the current frame.
            MonoBehaviour.Destroy(tempNetworkGameObject);
        }
    }

    public void DestroyPlayerVehicle()
    {
        MonoBehaviour.Destroy(this._playerVehicleGameObject);
        // Only the object reference is cleared. _playerNetworkVehicleController still points at
        // the destroyed vehicle's component.
        this._playerVehicleGameObject = null;
    }

    public void DestroyAllNetworkVehicles()
    {
        foreach (GameObject go in this._networkVehicles.Values)
        {
            // Destroy does not modify the dictionary, so enumerating its values while destroying
            // is allowed. Removing entries inside the loop would throw InvalidOperationException.
            MonoBehaviour.Destroy(go);
        }
        // Clearing after the loop lets the same ids be passed to SpawnNetworkVehicle again without
        // Add throwing.
        this._networkVehicles.Clear();
    }

    private void UpdateNetworkVehicleParameters(MultiplayerVehicleMetadata vehicleMetadata)
    {
        // The indexer throws KeyNotFoundException if metadata arrives for an id that was never
        // spawned or has already been destroyed.
        GameObject vehicle = this._networkVehicles[vehicleMetadata.VehicleId];
        NetworkVehicleController controller = vehicle.GetComponent<NetworkVehicleController>();
        controller.UpdateVehicleParameters(vehicleMetadata);
    }

    public void UnregisterMultiplayerEventHandlers()
    {
        if (this._mpGameManager != null)
        {
            // A new delegate instance still removes the earlier subscription, because delegates
            // compare by target and method. Each call removes one subscription, so if the setter
            // ran twice, one subscription remains.
            this._mpGameManager.Server_VehicleMetadataReceived -= new System.EventHandler<VehicleMetadataEventArgs>(Server_VehicleMetadataReceived);
            this._mpGameManager.Client_VehicleMetadataReceived -= new System.EventHandler<VehicleMetadataEventArgs>(Client_VehicleMetadataReceived);
        }
    }



}
