/// <summary>
/// Handler signature for player authentication, carrying PlayerLoginEventArgs.
/// </summary>
public delegate void PlayerAuthenticatedDelegate(object sender, PlayerLoginEventArgs eventArgs);
