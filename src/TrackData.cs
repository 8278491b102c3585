/*
 * Plain record of one track's type, difficulty level, length in meters and lap count, each a
 * read/write property with no checks. The empty constructor leaves the ints at 0 and both enums at
 * their zero value until they are set.
 */
using System.Xml.Serialization;
using UnityEngine;


public class TrackData {
 
	private TrackType _trackType;
	private TrackDifficultyLevel _difficultyLevel;
	private int _trackLengthMeters;
	private int _lapCount;

	public TrackData ()
	{
	}

	public TrackType TrackType {
		get { return _trackType; }
		set { _trackType = value; }
	}
	
	public TrackDifficultyLevel TrackDifficultyLevel {
		get { return _difficultyLevel; }
		set { _difficultyLevel = value; }
	}
	
	public int TrackLengthMeters {
		get { return _trackLengthMeters; }
		set { _trackLengthMeters = value; }
	}

	public int LapCount {
		get { return _lapCount; }
		set { _lapCount = value; }
	}

}
