/*
 * Backs one row of the server list: its properties read and write three sprite labels, and Index
 * holds the row's position in the array of discovered servers.
 */
using UnityEngine;

public class ServerListDisplayDataController : MonoBehaviour {
	
	public SpriteText Server;
	public SpriteText Track;
	public SpriteText PlayersConnected;
	
	private int _index;
	
	public string ServerName {
		
		get { return Server.Text; }
		set { Server.Text = value; }
	}
	
	public string TrackName {
		
		get { return Track.Text; }
		set { Track.Text = value; }
	}
	
	public string PlayersConnectedCount {
		
		get { return PlayersConnected.Text; }
		set { PlayersConnected.Text = value; }
	}

	public int Index {
		
		get { return _index; }
		set { _index = value; }
	}
}
