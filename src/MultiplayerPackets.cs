/*
 * Plain data classes that the multiplayer manager turns into JSON strings with LitJson and sends
 * over RPCs, plus EventArgs classes that hand received data to event subscribers. Client metadata
 * is matched by PlayerId, while the server metadata carries the lobby limits that the manager
 * checks when admitting players and counting them as ready.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class MultiplayerClientMetadata : IEquatable<MultiplayerClientMetadata> {
	
	/// <summary>
	/// The manager matches a disconnecting NetworkPlayer against these two fields, while other
	/// lookups go by PlayerId.
	/// </summary>
	public string		IPAddress;
	public int			Port;
	public string		PlayerName;
	public VehicleType	SelectedVehicleType;
	public VehicleColor SelectedVehicleColor;
	public string		PlayerId;

	/// <summary>
	/// Only PlayerId is compared, so entries with the same id but a different address or port count
	/// as equal; List.Contains relies on this to skip duplicates when the connected-player list
	/// arrives from the server.
	/// </summary>
	public bool Equals(MultiplayerClientMetadata other) {
		if (this.PlayerId == other.PlayerId) {
			return true;
		}
		
		return false;
	}
}

public class MultiplayerNetworkNode {
	
	public string 	IPAddress;
	public int		Port;
	
	public MultiplayerNetworkNode(string ipAddress, int port) {
		IPAddress = ipAddress;
		Port = port;
	}
}

public class MultiplayerServerMetadata {
	
	public string				IPAddress;
	public int					Port;
	
	// Gameplay specific
	public TrackType			Track;
	public TrackDifficultyLevel	TrackDifficulty;
	/// <summary>
	/// Counts the host and, when enabled, the bot; the manager refuses a new connection once the
	/// host, the bot and the admitted players reach this number.
	/// </summary>
	public int					MaximumPlayersAllowed;
	public int					PlayersConnected;
}

public class VehicleMetadataEventArgs : EventArgs {
	
	#region Members
	private MultiplayerVehicleMetadata _vehicleMetadata;
	#endregion
	#region Constructor
	public VehicleMetadataEventArgs(MultiplayerVehicleMetadata vehicleMetadata) {
		_vehicleMetadata = vehicleMetadata;
	}
	#endregion
	#region Properties
	public MultiplayerVehicleMetadata VehicleMetadata {
		get { return _vehicleMetadata; }
		set { _vehicleMetadata = value; }
	}
	#endregion
}

public class VehiclePositionEventArgs : EventArgs {
	
	#region Members
	private int _racePosition;
	#endregion
	#region Constructor
	public VehiclePositionEventArgs(int racePosition) {
		_racePosition = racePosition;
	}
	#endregion
	#region Properties
	public int RacePosition {
		get { return _racePosition; }
		set { _racePosition = value; }
	}
	#endregion
}

/// <summary>
/// Components are held as double and narrowed back to float in ToVector3, so a value such as 1.5f
/// comes back unchanged.
/// </summary>
public class Vector3_JsonFriendly {
	
	public double x;
	public double y;
	public double z;
	
	public Vector3_JsonFriendly(Vector3 vector) {
		x = vector.x;
		y = vector.y;
		z = vector.z;
	}
	
	public Vector3 ToVector3() {
		return new Vector3((float)x, (float)y, (float)z);
	}
}

public class PlayerDisconnectedEventArgs : EventArgs {
	
	#region Members
	private MultiplayerClientMetadata _player;
	#endregion
	#region Constructor
	public PlayerDisconnectedEventArgs(MultiplayerClientMetadata player) {
		_player = player;
	}
	#endregion
	#region Properties
	public MultiplayerClientMetadata Player {
		get { return _player; }
		set { _player = value; }
	}
	#endregion
}

public class MultiplayerRaceResultEntry {
	
	public string 	PlayerId;
	public string 	PlayerName;
	public int		RacePosition;
	public double	RaceTime;
	
	public MultiplayerRaceResultEntry(string playerId, string playerName, int racePosition, double raceTime) {
		PlayerId = playerId;
		PlayerName = playerName;
		RacePosition = racePosition;
		RaceTime = raceTime;
	}
	
	/// <summary>
	/// JsonMapper.ToObject builds entries through this parameterless constructor when it reads the
	/// race-results JSON.
	/// </summary>
	public MultiplayerRaceResultEntry() {
		PlayerId = string.Empty;
		PlayerName = string.Empty;
		RacePosition = 0;
		RaceTime = 0;
	}
}

public class RaceResultsEventArgs : EventArgs {
	
	#region Members
	private List<MultiplayerRaceResultEntry> _raceResults;
	#endregion
	#region Constructor
	public RaceResultsEventArgs(List<MultiplayerRaceResultEntry> raceResults) {
		_raceResults = raceResults;
	}
	#endregion
	#region Properties
	public List<MultiplayerRaceResultEntry> RaceResults {
		get { return _raceResults; }
		set { _raceResults = value; }
	}
	#endregion
}
