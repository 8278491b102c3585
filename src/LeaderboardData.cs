/*
 * Holds a leaderboard result: the player's own rank and points plus the entry list. Points are
 * long and rank is int; LeaderboardEntries stays null until set, so check before looping.
 */
using UnityEngine;

public class LeaderboardData 
{
	#region Private Variables
	private int _playerRanking;
	private long _playerPoints;
	private LeaderboardEntry[] _leaderboardEntries;
	#endregion
	
	#region Properties
	public int PlayerRanking
	{
		get { return this._playerRanking; }
		set { this._playerRanking = value; }
	}
	
	public long PlayerPoints
	{
		get { return this._playerPoints; }
		set { this._playerPoints = value; }
	}
	
	public LeaderboardEntry[] LeaderboardEntries
	{
		get { return this._leaderboardEntries; }
		set { this._leaderboardEntries = value; }
	}
	#endregion
}
