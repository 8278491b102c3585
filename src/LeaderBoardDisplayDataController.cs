/*
 * Holds the three text labels of one leaderboard row. The Points, Position and Name properties
 * read and write those labels' text directly, keeping no copy, so the labels must be assigned
 * before use.
 */
using UnityEngine;

public class LeaderBoardDisplayDataController : MonoBehaviour {

	#region Members

	public SpriteText PointsText;
	public SpriteText PositionText;
	public SpriteText NameText;
	
	#endregion
	
	#region Methods
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public string Points{
		get {
			return PointsText.Text;
		}
		set {
			PointsText.Text = value;
		}
	}
	
	public string Position{
		get {
			return PositionText.Text;
		}
		set {
			PositionText.Text = value;
		}
	}

	public string Name{
		get {
			return NameText.Text;
		}
		set{
			NameText.Text = value;
		}
	}
	
	#endregion
}
