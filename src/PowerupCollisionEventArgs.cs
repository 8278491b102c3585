/// <summary>
/// Event data naming the Powerup component involved in a collision.
/// </summary>
public class PowerupCollisionEventArgs
{
    private Powerup _powerup;

    public Powerup Powerup { get { return _powerup; } set { _powerup = value; } }
}

