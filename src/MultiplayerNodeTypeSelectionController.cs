// PLACEHOLDER
public class MultiplayerNodeTypeSelectionController : UnityEngine.MonoBehaviour { public void BringInMultiplayerNodeTypeSelectionMenu(){} public event MultiplayerClientTypeSelectedDelegate ClientTypeSelected; public event MultiplayerHostTypeSelectedDelegate HostTypeSelected; public event ScreenDismissedDelegate ScreenDismissed; }
