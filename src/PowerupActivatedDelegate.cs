/// <summary>
/// Handler signature for powerup activation, carrying PowerupEventArgs.
/// </summary>
public delegate void PowerupActivatedDelegate(object sender, PowerupEventArgs eventArgs);
