// PLACEHOLDER
public class VehicleSelectionController : UnityEngine.MonoBehaviour { public void BringInVehicleSelectionScreen(bool isMultiplayer, bool isHost){} public PlayerData PlayerData; public event ScreenDismissedDelegate ScreenDismissed; public event VehicleSelectedDelegate VehicleSelected; }
