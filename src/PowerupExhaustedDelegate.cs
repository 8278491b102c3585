/// <summary>
/// Handler signature for an exhausted powerup; it shares PowerupEventArgs with activation.
/// </summary>
public delegate void PowerupExhaustedDelegate(object sender, PowerupEventArgs eventArgs);
