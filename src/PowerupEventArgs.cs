/// <summary>
/// Event data carrying a powerup type, passed with a sender to PowerupDelegate handlers.
/// </summary>
public class PowerupEventArgs
{
    private PowerupType _powerup;

    public PowerupType Powerup { get { return _powerup; } set { _powerup = value; } }
}

public delegate void PowerupDelegate (object sender, PowerupEventArgs eventArgs);
