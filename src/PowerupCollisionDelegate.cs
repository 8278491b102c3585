/// <summary>
/// Handler signature for a collision with a powerup, carrying PowerupCollisionEventArgs.
/// </summary>
public delegate void PowerupCollisionDelegate(object sender, PowerupCollisionEventArgs eventArgs);
