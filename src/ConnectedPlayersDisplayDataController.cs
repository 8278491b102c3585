/*
 * Gives a player list row two string properties that read and write straight through to its
 * SpriteText labels and keep no copy, so both labels must be assigned before use.
 */
using UnityEngine;

public class ConnectedPlayersDisplayDataController : MonoBehaviour 
{
	#region Public Variables
	public SpriteText PlayerNameText;
	public SpriteText VehicleNameText;
	#endregion
	
	#region Properties
	public string PlayerName
	{
		get
		{
			return this.PlayerNameText.Text;
		}
		set
		{
			this.PlayerNameText.Text = value;
		}
	}
	
	public string VehicleName
	{
		get
		{
			return this.VehicleNameText.Text;
		}
		set
		{
			this.VehicleNameText.Text = value;
		}
	}
	#endregion
}
