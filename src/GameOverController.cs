/*
 * Shows the end-of-race results screen and turns its three buttons into events. Start runs once
 * and, for a fixed set of exact screen resolutions, repositions the Menu, LeaderBoard and
 * RaceAgain buttons. On some of those resolutions it also rescales the top and bottom strips.
 * ShowGameoverScreen then activates the screen, picks the winner or loser banner and the place
 * sprite from the player's position, and fills the text fields from a GameState. Each private
 * click handler forwards to an On* method that raises the matching event only when it has
 * subscribers; only the RaceAgain handler also deactivates the screen first.
 */
using UnityEngine;

public class GameOverController : MonoBehaviour
{
	// PUBLIC MEMBERS
	public GameObject GameOverScreen;
	public PackedSprite WinnerBanner;
	public PackedSprite LoserBanner;
	public SpriteText Fastbucks;
	public SpriteText Points;
	public SpriteText Penalty;
	public SpriteText Bonus;
	public SpriteText TotalRacePoints;
	public SpriteText FastbucksOverall;
	public SpriteText PointsOverall;
	/// <summary>
	/// Place sprites indexed from zero by finishing position minus one; EnablePlayerPlaceObject
	/// leaves exactly one of them visible.
	/// </summary>
	public PackedSprite[] Place;
	/// <summary>
	/// Top and bottom strips whose width Start changes on the 1280x800, 1280x752, 960x540 and
	/// 1280x720 resolutions.
	/// </summary>
	public PackedSprite ScreenTop;
	public PackedSprite ScreenBottom;
	public GameObject MenuButton;
	public GameObject LeaderBoardButton;
	public GameObject RaceAgainButton;
	
	// EVENTS
	public event MenuSelectedDelegate MenuSelected;
	public event RaceAgainSelectedDelegate RaceAgainSelected;
	public event LeaderBoardSelectedDelegate LeaderBoardSelected;
	
	// UNITY - Start()
	private void Start()
	{
		// Each branch needs an exact width and height match, so any resolution not listed leaves
		// the placements as set in the scene. In every branch that moves buttons, MenuButton and
		// LeaderBoardButton receive the same rectangle while RaceAgainButton gets its own.
		if( Screen.width == 1024 && Screen.height == 768 )
		{
			// IPAD
			EZScreenPlacement screenPlacement = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(116,66,660,40);
			// PositionOnScreen is called after each rectangle assignment so the button is placed
			// again using the new rectangle.
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)LeaderBoardButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(116,66,660,40);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(116,76,720,40);
			screenPlacement.PositionOnScreen();
		}
		else if( Screen.width == 480 && Screen.height == 320 )
		{
			// IPHONE 2G,3G,3GS
			EZScreenPlacement screenPlacement = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(53,30,320,20);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)LeaderBoardButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(53,30,320,20);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(53,35,335,20);
			screenPlacement.PositionOnScreen();
		}
		else if( Screen.width == 854 && Screen.height == 480 )
		{
			// ANDROID
			EZScreenPlacement screenPlacement = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(96,50,610,40);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)LeaderBoardButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(96,50,610,40);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(96,60,610,40);
			screenPlacement.PositionOnScreen();
		}
		else if( Screen.width == 800 && Screen.height == 480 )
		{
			// ANDROID
			EZScreenPlacement screenPlacement = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(96,50,560,40);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)LeaderBoardButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(96,50,560,40);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(96,60,560,40);
			screenPlacement.PositionOnScreen();
		}
		else if( Screen.width == 1280 && Screen.height == 800 )
		{
			// ANDROID TABLET
			float offset = (Screen.height/ 640f) - 1;
			
			// offset is the height ratio to 640 minus one, here 800/640f - 1 = 0.25, so each width
			// grows by a quarter: a width of 400 becomes 500. The 640f literal forces float
			// division; integer 800/640 would give 1 and an offset of 0.
			ScreenTop.width = ScreenTop.width + (ScreenTop.width*offset);
			ScreenBottom.width = ScreenBottom.width + (ScreenBottom.width*offset);
			
			
			EZScreenPlacement screenPlacement = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(132,65,920,40);
			screenPlacement.PositionOnScreen();

			screenPlacement = (EZScreenPlacement)LeaderBoardButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(132,65,920,40);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(132,78,920,40);
			screenPlacement.PositionOnScreen();
		}
		else if( Screen.width == 1280 && Screen.height == 752 )
		{
			// ANDROID TABLET
			float offset = (Screen.height/ 640f) - 1;
			
			// Same scaling with 752/640f - 1 = 0.175, so a width of 400 becomes 470.
			ScreenTop.width = ScreenTop.width + (ScreenTop.width*offset);
			ScreenBottom.width = ScreenBottom.width + (ScreenBottom.width*offset);
			
			
			EZScreenPlacement screenPlacement = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(132,65,920,40);
			screenPlacement.PositionOnScreen();

			screenPlacement = (EZScreenPlacement)LeaderBoardButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(132,65,920,40);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(132,78,920,40);
			screenPlacement.PositionOnScreen();
		}
		else if(Screen.width == 960 && Screen.height == 540)
		{
			
			// ANDROID TABLET HTC
			float offset = (Screen.height/ 640f) - 1;
			
			// Here 540/640f - 1 = -0.15625, and subtracting the width times that negative offset
			// widens the strip: a width of 400 becomes 462.5. No buttons are moved for this
			// resolution.
			ScreenTop.width = ScreenTop.width - (ScreenTop.width*offset);
			ScreenBottom.width = ScreenBottom.width - (ScreenBottom.width*offset);
		}
		else if( Screen.width == 640 && Screen.height == 480 )
		{
			// ANDROID HTC DISIRE
			EZScreenPlacement screenPlacement = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(75,50,435,40);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)LeaderBoardButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(75,50,435,40);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(75,60,435,40);
			screenPlacement.PositionOnScreen();
		}
		else if( Screen.width == 800 && Screen.height == 600 )
		{
			// ANDROID TABLET HTC
			EZScreenPlacement screenPlacement = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(90,50,530,40);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)LeaderBoardButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(90,50,530,40);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(90,60,555,40);
			screenPlacement.PositionOnScreen();
		}
		else if(Screen.width == 2048 && Screen.height == 1536)
		{
			
			// IPAD
			EZScreenPlacement screenPlacement = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(220,122,1330,40);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)LeaderBoardButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(220,122,1330,40);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(220,146,1460,40);
			screenPlacement.PositionOnScreen();
		}
		else if(Screen.width == 1280 && Screen.height == 720)
		{
			
			// Widths are set to a fixed 360 here instead of being scaled from their current
			// values.
			ScreenTop.width = 360;
			ScreenBottom.width = 360;
			
			EZScreenPlacement screenPlacement = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(145,65,920,40);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)LeaderBoardButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(145,65,920,40);
			screenPlacement.PositionOnScreen();
			
			screenPlacement = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));					
			screenPlacement.rectRelativeTo.relativeRectangle = new Rect(145,78,920,40);
			screenPlacement.PositionOnScreen();
		}
	}
	
	// PUBLIC INTERFACE
	public void ShowGameoverScreen(GameState gameState)
	{
		// Activates the screen and all its children before the banners and texts are set.
		GameOverScreen.SetActiveRecursively(true);
		
		// Only position 1 counts as a win; every other position shows the loser banner.
		if(gameState.PlayerCurrentPosition == 1)
		{
			LoserBanner.Hide(true);
			WinnerBanner.Hide(false);
		}
		else
		{
			LoserBanner.Hide(false);
			WinnerBanner.Hide(true);
		}
		
		// The position must lie between 1 and Place.Length, as EnablePlayerPlaceObject indexes
		// Place with it.
		EnablePlayerPlaceObject(gameState.PlayerCurrentPosition);
		
		// The race lines come from the Position*, Penalty and Bonus fields, while the overall
		// lines below read the Player totals.
		Fastbucks.Text = "$" + gameState.PositionFastBucks.ToString();
		Points.Text = gameState.PositionPoints.ToString() + " Pts";
		Penalty.Text = gameState.Penalty.ToString() + " Pts";
		Bonus.Text = gameState.Bonus.ToString() + " Pts";
		
		// Example: 10 position points plus 2 bonus minus 15 penalty gives -3, which is clamped to
		// 0 below. The total shown can therefore be higher than the sum of the three lines above
		// it.
		int racePoints = gameState.PositionPoints + gameState.Bonus - gameState.Penalty;
		
		if(racePoints < 0)
		{
			racePoints = 0;
		}
		
		TotalRacePoints.Text = racePoints.ToString() + " Pts";
		// The overall totals are shown as stored on gameState.Player; nothing here adds racePoints
		// to them.
		PointsOverall.Text = gameState.Player.Points.ToString() + " Pts";
		FastbucksOverall.Text = "$" + gameState.Player.FastBucks.ToString();
	}
	
	// PRIVATE INTERFACE
	private void EnablePlayerPlaceObject(int playerPlace)
	{
		// Hides every place sprite first, so a sprite shown by an earlier call does not stay
		// visible.
		for(int i=0;i<Place.Length;i++)
		{
			Place[i].Hide(true);
		}	
		
		// Place 1 maps to Place[0]; a place of 0, or one above Place.Length, throws
		// IndexOutOfRangeException.
		Place[playerPlace-1].Hide(false);
	}
	
	/// <summary>
	/// Raises MenuSelected without deactivating the screen, unlike RaceAgainButtonClicked.
	/// </summary>
	private void MenuButtonClicked()
	{
		OnMenuSelected(new System.EventArgs());
	}
	
	private void RaceAgainButtonClicked()
	{
		// The screen is deactivated before the event is raised, so subscribers run with it already
		// inactive.
		GameOverScreen.SetActiveRecursively(false);
		OnRaceAgainSelected(new System.EventArgs());
	}
	
	/// <summary>
	/// Like the menu handler, this leaves the screen active.
	/// </summary>
	private void LeaderBoardClicked()
	{
		OnLeaderBoardSelected(new System.EventArgs());
	}
	
	private void OnMenuSelected(System.EventArgs eventArgs)
     { 
         // An event with no subscribers is null and invoking it would throw, hence the check; the
         // other two raisers follow the same pattern.
         if(MenuSelected != null)
         { 
             MenuSelected(this, eventArgs); 
         }
     }
	
	private void OnRaceAgainSelected(System.EventArgs eventArgs)
     { 
         if(RaceAgainSelected != null)
         { 
             RaceAgainSelected(this, eventArgs); 
         }
     }
	
	private void OnLeaderBoardSelected(System.EventArgs eventArgs)
     { 
         if(LeaderBoardSelected != null)
         { 
             LeaderBoardSelected(this, eventArgs); 
         }
     }
}
