/*
 * Plain mutable container for the live state of a race in progress: who and where, progress
 * through laps, timing, speed, control input, the map view and scoring tallies. Every property
 * reads or writes its own backing field directly, with no validation or change notification, so
 * each value is whatever its last writer set. Reference fields start null and numeric fields start
 * at zero.
 */
using UnityEngine;

public class GameState
{
	#region  Attributes

	private PlayerData _player = null;

	private TrackData _track = null;

	private int _playerCurrentLap = 0;

	private int _playerCurrentPosition = 0;

	/// <summary>
	/// Both timers are stored values only; nothing in this class advances them, so the owner must
	/// add elapsed time itself.
	/// </summary>
	private float _lapTimeElapsed = 0;

	private float _raceTimeElapsed = 0;

	/// <summary>
	/// The unit is miles per hour, and nothing in this class converts it.
	/// </summary>
	private float _currentSpeedMilesPerHour = 0;

	/// <summary>
	/// Starts null rather than as a new SteerData, so readers must check it before use.
	/// </summary>
	private SteerData _currentSteerData = null;

	private bool _isPlayerHeadingWrongWay = false;

	/// <summary>
	/// Starts null; an array must be assigned before anyone indexes it.
	/// </summary>
	private Vector2[] _vehicleMapCoordinates = null;

	private int _positionFastBucks = 0;

	private int _positionPoints = 0;

	/// <summary>
	/// Penalty and bonus are separate counters, and this class never combines them with points or
	/// positions.
	/// </summary>
	private int _penalty = 0;

	private int _bonus = 0;

	#endregion
	
	#region  Properties
	public PlayerData Player {
		get { return _player; }
		set { _player = value; }
	}

	public TrackData Track {
		get { return _track; }
		set { _track = value; }
	}

	public int PlayerCurrentLap {
		get { return _playerCurrentLap; }
		set { _playerCurrentLap = value; }
	}

	public int PlayerCurrentPosition {
		get { return _playerCurrentPosition; }
		set { _playerCurrentPosition = value; }
	}
	
	public float LapTimeElapsed {
		get { return _lapTimeElapsed; }
		set { _lapTimeElapsed = value; }
	}
	
	public float RaceTimeElapsed {
		get { return _raceTimeElapsed; }
		set { _raceTimeElapsed = value; }
	}

	public float CurrentSpeedMilesPerHour {
		get { return _currentSpeedMilesPerHour; }
		set { _currentSpeedMilesPerHour = value; }
	}
	
	public SteerData CurrentSteerData {
		get { return _currentSteerData; }
		set { _currentSteerData = value; }
	}
	
	public bool IsPlayerHeadingWrongWay {
		get { return _isPlayerHeadingWrongWay; }
		set { _isPlayerHeadingWrongWay = value; }
	}

	public Vector2[] VehicleMapCoordinates {
		get { return _vehicleMapCoordinates; }
		set { _vehicleMapCoordinates = value; }
	}

	public int PositionFastBucks {
		get { return _positionFastBucks; }
		set { _positionFastBucks = value; }
	}
	
	public int PositionPoints {
		get { return _positionPoints; }
		set { _positionPoints = value; }
	}

	public int Penalty {
		get { return _penalty; }
		set { _penalty = value; }
	}

	public int Bonus {
		get { return _bonus; }
		set { _bonus = value; }
	}

	#endregion
}
