/*
 * One leaderboard row: a nickname and a long point total, the same type as
 * LeaderboardData.PlayerPoints.
 */
using UnityEngine;

public class LeaderboardEntry 
{
	#region Private Variables
	private string _playerNickName;
	private long _points;
	#endregion
	
	#region Properties
	
	public string PlayerNickName
	{
		get { return this._playerNickName; }
		set { this._playerNickName = value; }
	}
	
	public long Points
	{
		get { return this._points; }
		set { this._points = value; }
	}
	#endregion
}
