/// <summary>
/// Handler signature for selecting the client role, carrying MultiplayerNodeTypeEventArgs.
/// </summary>
public delegate void MultiplayerClientTypeSelectedDelegate(object sender, MultiplayerNodeTypeEventArgs eventArgs);
