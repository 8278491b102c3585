/// <summary>
/// Handler signature for choosing a maximum player count, carrying MultiplayerCountEventArgs.
/// </summary>
public delegate void MaxPlayerCountSelectedDelegate(object sender, MultiplayerCountEventArgs eventArgs);
