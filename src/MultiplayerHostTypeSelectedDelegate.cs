/// <summary>
/// Handler signature for selecting the host role, carrying MultiplayerNodeTypeEventArgs.
/// </summary>
public delegate void MultiplayerHostTypeSelectedDelegate(object sender, MultiplayerNodeTypeEventArgs eventArgs);
