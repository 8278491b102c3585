/// <summary>
/// Carries the authenticated PlayerData raised with the PlayerAuthenticated event.
/// </summary>
public class PlayerLoginEventArgs
{
    PlayerData _player;
    
    public PlayerData Player
    {
        get
        {
            return (_player);
        }
        set
        {
            _player = value;
        }
    }
}
