/// <summary>
/// Role of a multiplayer node: Server is 0 and Client is 1.
/// </summary>
public enum MultiplayerNodeType
{
	Server,
	Client
}
