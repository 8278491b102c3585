/*
 * Runs the multiplayer results screen at the end of a race. Start hides the screen and the yellow
 * highlight, then places the menu and race-again buttons for a fixed set of exact screen
 * resolutions, and for some of them also resizes the top and bottom strips. A caller assigns
 * MultiPlayerResults, calls UpdateRaceResults to rebuild the scroll list from it, and calls
 * ShowResults to turn the screen on; race-again is disabled unless IsServer is set. Clicking
 * either button hides the screen, clears the visible flag and raises the matching event with this
 * controller as sender. SetSelectedIndex moves the yellow highlight onto one of five rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MultiPlayerResultsController : MonoBehaviour
{
	#region Class Constants
	/// <summary>
	/// Names longer than this are cut to their first 12 characters plus "...", so a shown name is
	/// at most 15 characters long; a 20-character name becomes its first 12 characters followed by
	/// the three dots.
	/// </summary>
	private const int NAME_TEXT_MAXLENGTH = 15;
	#endregion
	
	#region Private Class Memebers
	/// <summary>
	/// Results in display order; the entry at index i is shown as position i + 1. It must be
	/// assigned before UpdateRaceResults, which reads its Count and entries.
	/// </summary>
	private List< MultiplayerRaceResultEntry > _multiplayerRaceResults;
	private bool _isVisible = false;
	/// <summary>
	/// When false, ShowResults disables the race-again control.
	/// </summary>
	private bool _isServer = false;
	/// <summary>
	/// Cached at the end of Start, so ShowResults depends on Start having already run.
	/// </summary>
	private UIButton _raceAgainButton;
	#endregion
	
	#region Public Class Members
	public GameObject ResultScreen;
	public UIScrollList PlayerScrollList;
	public GameObject PlayerListItemPrefab;
	public GameObject YellowSelection;
	public GameObject MenuButton;
	public GameObject RaceAgainButton;
	public PackedSprite ScreenTop;
	public PackedSprite ScreenBottom;
	
	public event MultiPlayerRaceAgainSelectedDelegate MultiPlayerRaceAgainSelected;
	public event MultiPlayerMenuSelectedDelegate MultiPlayerMenuSelected;
	
	public bool IsServer
	{
		get { return _isServer; }
		set { _isServer = value; }
	}
	public bool IsVisible
	{
		get { return _isVisible; }
		set { _isVisible = value; }
	}
	public List<MultiplayerRaceResultEntry> MultiPlayerResults
	{
		set { _multiplayerRaceResults = value; }
		get { return _multiplayerRaceResults; }
	}
	#endregion
	
	#region MonoBehaviour Methods
	/// <summary>
	/// Each branch matches one exact width and height. Any other resolution keeps the layout set in
	/// the scene. The UIButton lookup at the end runs whatever the resolution.
	/// </summary>
	private void Start ()
	{
		ResultScreen.SetActiveRecursively(false);
		YellowSelection.SetActiveRecursively(false);
		PlayerScrollList.ClearList(false);
		if(Screen.width == 1024 && Screen.height == 768)
		{
			// The new relative rectangle only takes effect once PositionOnScreen is called after
			// it, so the two lines must stay in this order.
			EZScreenPlacement temp = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(116,66,660,40);
			temp.PositionOnScreen();
			
			temp = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(116,76,720,40);
			temp.PositionOnScreen();
		}
		else if(Screen.width == 480 && Screen.height == 320)
		{
			EZScreenPlacement temp = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(53,30,320,20);
			temp.PositionOnScreen();
			
			temp = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(53,35,335,20);
			temp.PositionOnScreen();
		}
		else if(Screen.width == 854 && Screen.height == 480)
		{
			EZScreenPlacement temp = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(96,50,610,40);
			temp.PositionOnScreen();
			
			temp = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(96,60,610,40);
			temp.PositionOnScreen();
		}
		else if(Screen.width == 800 && Screen.height == 480)
		{
			EZScreenPlacement temp = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(96,50,560,40);
			temp.PositionOnScreen();
			
			temp = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(96,60,560,40);
			temp.PositionOnScreen();
		}
		else if (Screen.width == 1280 && Screen.height == 800)
		{
			// At height 800 the factor is 800 / 640 - 1 = 0.25, so each strip grows by a quarter
			// of its current width.
			float scale = ((float)Screen.height / 640.0f) - 1.0f;
			ScreenTop.width += (ScreenTop.width * scale);
			ScreenBottom.width += (ScreenBottom.width * scale);
			EZScreenPlacement temp = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(132,65,920,40);
			temp.PositionOnScreen();
			
			temp = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(132,78,920,40);
			temp.PositionOnScreen();
		}
		else if (Screen.width == 1280 && Screen.height == 752)
		{
			// The same rule as 1280x800; at height 752 the factor is 752 / 640 - 1 = 0.175, which
			// widens each strip by 17.5%.
			float scale = ((float)Screen.height / 640.0f) - 1.0f;
			ScreenTop.width += (ScreenTop.width * scale);
			ScreenBottom.width += (ScreenBottom.width * scale);
			EZScreenPlacement temp = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(132,65,920,40);
			temp.PositionOnScreen();
			
			temp = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(132,78,920,40);
			temp.PositionOnScreen();
		}
		else if (Screen.width == 960 && Screen.height == 540)
		{
			// Here the factor is negative (540 / 640 - 1 = -0.15625), and subtracting it widens
			// each strip by about 15.6%. This resolution moves no buttons.
			float scale = ((float)Screen.height / 640.0f) - 1.0f;
			ScreenTop.width -= (ScreenTop.width * scale);
			ScreenBottom.width -= (ScreenBottom.width * scale);
		}
		else if (Screen.width == 640 && Screen.height == 480)
		{
			EZScreenPlacement temp = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(75,50,435,40);
			temp.PositionOnScreen();
			
			temp = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(75,60,435,40);
			temp.PositionOnScreen();
		}
		else if(Screen.width == 800 && Screen.height == 600)
		{
			EZScreenPlacement temp = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(90,50,530,40);
			temp.PositionOnScreen();
			
			temp = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(90,60,555,40);
			temp.PositionOnScreen();
		}
		else if(Screen.width == 2048 && Screen.height == 1536)
		{
			EZScreenPlacement temp = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(220,122,1330,40);
			temp.PositionOnScreen();
			
			temp = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(220,146,1460,40);
			temp.PositionOnScreen();
		}
		else if (Screen.width == 1280 && Screen.height == 720)
		{
			// This resolution sets a fixed width of 360 rather than scaling the current one.
			ScreenTop.width = 360;
			ScreenBottom.width = 360;
			EZScreenPlacement temp = (EZScreenPlacement)MenuButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(145,65,920,40);
			temp.PositionOnScreen();
			
			temp = (EZScreenPlacement)RaceAgainButton.GetComponent(typeof(EZScreenPlacement));
			temp.rectRelativeTo.relativeRectangle = new Rect(145,78,920,40);
			temp.PositionOnScreen();
		}
		_raceAgainButton = (UIButton)RaceAgainButton.GetComponent(typeof(UIButton));
	}
	#endregion
	
	#region Event Handling Methods
	/// <summary>
	/// The screen is hidden before the event fires, so subscribers already see IsVisible as false.
	/// </summary>
	private void MultiPlayerMenuButtonClicked()
	{
		_isVisible = false;
		ResultScreen.SetActiveRecursively(false);
		OnMultiPlayerMenuSelected(new EventArgs());
	}
	private void MultiPlayerRaceAgainButtonClicked()
	{
		_isVisible = false;
		ResultScreen.SetActiveRecursively(false);
		OnMultiPlayerRaceAgainSelected(new EventArgs());
	}
	#endregion
	
	#region Event Handlers
	/// <summary>
	/// The event is raised only when it has subscribers; the sender is always this controller.
	/// </summary>
	private void OnMultiPlayerMenuSelected(EventArgs eventArgs)
	{
		if(MultiPlayerMenuSelected != null)
		{
			MultiPlayerMenuSelected(this,eventArgs);
		}
	}
	private void OnMultiPlayerRaceAgainSelected(EventArgs eventArgs)
	{
		if(MultiPlayerRaceAgainSelected != null)
		{
			MultiPlayerRaceAgainSelected(this,eventArgs);
		}
	}
	#endregion
	
	#region Class Functions
	/// <summary>
	/// Empties the list and then adds one row for each result. Each row shows its position, a
	/// possibly shortened name and the race time, and its star gets a random animation delay.
	/// </summary>
	private void SetListItem()
	{
		PlayerScrollList.ClearList(true);
		if (_multiplayerRaceResults.Count > 0)
		{
			for (int i = 0; i < _multiplayerRaceResults.Count; i++)
			{
				IUIListObject item = PlayerScrollList.CreateItem(PlayerListItemPrefab);
				MultiPlayerResultDataController controller = (MultiPlayerResultDataController)item.gameObject.GetComponent(typeof(MultiPlayerResultDataController));
				// Positions start at 1, not 0.
				controller.SlNoText.Text = (i + 1).ToString();
				if(_multiplayerRaceResults[i].PlayerName.Length > NAME_TEXT_MAXLENGTH)
				{
					controller.NameText.Text = _multiplayerRaceResults[i].PlayerName.Substring(0,NAME_TEXT_MAXLENGTH - 3) + "...";	
				}
				else
				{		
					controller.NameText.Text = _multiplayerRaceResults[i].PlayerName;
				}
				// RaceTime is read as seconds; 125.7 becomes 00:02:05, because the Seconds
				// component drops the fraction. Only the Hours component is shown, so whole days
				// are not displayed.
				TimeSpan t = TimeSpan.FromSeconds( _multiplayerRaceResults[i].RaceTime );
  				string answer = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
				controller.RaceTimeText.Text = answer;
				iTweenEvent starTweenEvent = (iTweenEvent)controller.Star.GetComponent(typeof(iTweenEvent));
				// Each star gets its own delay of 0 to 2.5 seconds, so the rows' stars do not
				// start animating together.
				starTweenEvent.delay = UnityEngine.Random.Range(0f,2.5f);	
			}
		}
	}
	#endregion
	
	#region Public Functions
	/// <summary>
	/// No method in this class sets the race-again control back to enabled.
	/// </summary>
	public void ShowResults()
	{
		_isVisible = true;
		ResultScreen.SetActiveRecursively(true);
		if(!IsServer)
		{
			_raceAgainButton.controlIsEnabled = false;
		}
	}
	/// <summary>
	/// Call this after assigning MultiPlayerResults. It does not change visibility.
	/// </summary>
	public void UpdateRaceResults()
	{
		SetListItem();
	}
	public void HideResults()
	{
		ResultScreen.SetActiveRecursively(false);
		_isVisible = false;
	}
	
	/// <summary>
	/// Rows 1 to 5 map to fixed local heights about 25 units apart. Any other value shows the
	/// highlight at wherever it was left.
	/// </summary>
	public void SetSelectedIndex(int player)
	{
		YellowSelection.SetActiveRecursively(true);
		switch (player)
		{
			case 1:
			{
				YellowSelection.transform.localPosition = new Vector3(0,59.5f,-5f);
			}
			break;
			
			case 2:
			{
				YellowSelection.transform.localPosition = new Vector3(0,34.5f,-5f);
			}
			break;
			
			case 3:
			{
				YellowSelection.transform.localPosition = new Vector3(0,9.4f,-5f);
			}
			break;
			
			case 4:
			{
				YellowSelection.transform.localPosition = new Vector3(0,-15.3f,-5f);
			}
			break;	
			
			case 5:
			{
				YellowSelection.transform.localPosition = new Vector3(0,-40.47f,-5f);
			}
			break;	
		}
	}
	#endregion
}
