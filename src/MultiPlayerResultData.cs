/// <summary>
/// Holds one player's result from a multiplayer race: an id and display name as strings, a
/// finishing position, and a race time as a double. Each value is a plain get/set over its own
/// field, with no validation.
/// </summary>
public class MultiPlayerResultData
{
	#region  Attributes
	private string _playerId;
	
	private int _racePosition;
	
	private string _playerName;

    private double _raceTime;
	#endregion

	#region  Properties
	public string PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public int RacePosition {
		get { return _racePosition; }
		set { _racePosition = value; }
	}
	
	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}

    public double RaceTime
    {
        get { return _raceTime; }
        set { _raceTime = value; }
    }
	#endregion
}
