/*
 * Runs a track-selection screen in a Unity scene. It places its controls for a set of exact screen
 * sizes and slides panels in and out with named iTween events. The player steps through TrackList,
 * picks a difficulty and, in multiplayer, a player count and whether to add a bot. Start must run
 * before BringInTrackScreen, because Start caches the tweens, the event-args objects and the audio
 * controller. The _isActive flag blocks every input handler except the two player-count arrows
 * while a 0.5 second transition coroutine runs. Confirming raises TrackSelected, then
 * MaxPlayerCountSelected in multiplayer, and after the slide-out ScreenDismissed names the next
 * screen.
 */
using System.Collections;

using UnityEngine;

/// <summary>
/// Public fields are scene references the component uses without null checks, so each must be set.
/// TrackList must hold at least two entries, because SetInitialStates writes to entries 0 and 1
/// unconditionally.
/// </summary>
public class TrackSelectionController : MonoBehaviour
{
    public GameObject SelectionPanel;
	public GameObject Distance;
	public GameObject RaceButtonObj;
    public GameObject RightPanel;
	public GameObject Type;
    public GameObject VehicleButton;
    public GameObject TrackPanel;
	public GameObject TrackScreen;
	
    public UIRadioBtn EasyButton; 
    public UIRadioBtn MediumButton;
    public UIRadioBtn HardButton;
    public UIButton RaceButton;
    public UIButton NextButton;
    public UIButton PreviousButton;
    /// <summary>
    /// Ordered list that the Next and Previous arrows walk through. _currentIndex indexes into it,
    /// and the bounds checks in the two navigation handlers keep that index between 0 and Length -
    /// 1.
    /// </summary>
    public TrackDisplayData[] TrackList;
	public GameObject Tracks;
	public GameObject TrackForTeaserVersion;
    public GameObject PlayerDataObj;
    public UIButton PlayerDataNextButton;
    public UIButton PlayerDataPrevButton;
    /// <summary>
    /// One image per selectable player count: image i stands for i + 2 players, matching the
    /// mapping _maxPlayerCount - 2 used on bring-in. At most one image is active at a time.
    /// </summary>
    public GameObject[] PlayerCountImages;
    public GameObject PlayerDataBackground;
    public GameObject PlayerDataTextImage;
    public GameObject IncludeBot;
    public UIStateToggleBtn IncludeBotCheckBox;
    public GameMessageController MessageController;

    /// <summary>
    /// Raised first when the player confirms. Listeners get the shared _trackSelectionEventArgs
    /// with the chosen difficulty already written into its track.
    /// </summary>
    public event TrackSelectedDelegate TrackSelected;
    /// <summary>
    /// Raised only in multiplayer, after TrackSelected, with a new args object each time.
    /// </summary>
    public event MaxPlayerCountSelectedDelegate MaxPlayerCountSelected;
    /// <summary>
    /// Raised at the end of DismissTrackScreen, after the 0.5 second slide-out. FromScreen is
    /// always track selection, and ToScreen says where to go next.
    /// </summary>
    public event ScreenDissmissedDelegate ScreenDismissed;
   
    /// <summary>
    /// Bring-in and dismiss tweens for five objects. Full screen transitions play all five; track
    /// navigation plays only the selection-panel pair.
    /// </summary>
    private iTweenEvent _bringInSelectionPanel;
    private iTweenEvent _bringInRaceButton;
    private iTweenEvent _bringInRightPanel;
    private iTweenEvent _bringInVehicleButton;
    private iTweenEvent _bringInTrackPanel;
    private iTweenEvent _dismissSelectionPanel;
    private iTweenEvent _dismissRaceButton;
    private iTweenEvent _dismissRightPanel;
    private iTweenEvent _dismissVehicleButton;
    private iTweenEvent _dismissTrackPanel;
    private iTweenEvent _trackEvent;
    /// <summary>
    /// Index of the track on display. It is reset to 0 on every bring-in and every dismissal.
    /// </summary>
    private int _currentIndex;

    private float _startTime;
    private float _endTime;
    private float _duration;
    /// <summary>
    /// True only while the screen is shown and no transition coroutine is running. The gated
    /// handlers ignore input while it is false.
    /// </summary>
    private bool _isActive;
    /// <summary>
    /// Player count chosen for multiplayer. BringInTrackScreen overwrites it, and the player-count
    /// arrows step it by one.
    /// </summary>
    private int _maxPlayerCount = 2;
    /// <summary>
    /// Index of the visible player-count image; it always equals _maxPlayerCount - 2 while the
    /// arrows stay within range.
    /// </summary>
    private int _playerCountImageIndex;
    /// <summary>
    /// SetInitialStates replaces this with PlayerCountImages.Length - 1, so the initial value only
    /// matters before Start.
    /// </summary>
    private int _lastImageIndex = 4;
    /// <summary>
    /// Difficulty applied to the chosen track on confirm. Every bring-in resets it to Medium.
    /// </summary>
    private TrackDifficultyLevel _selectedLevel;
    private TrackType _selectedTrackType;
    /// <summary>
    /// Created once in Start and reused for every TrackSelected raise.
    /// </summary>
    private TrackSelectionEventArgs _trackSelectionEventArgs;
    /// <summary>
    /// Created once in Start and refilled before each ScreenDismissed raise.
    /// </summary>
    private ScreenNavigationEventArgs _screenNavEventArgs;
    private TrackDisplayData _selectedTrack;
    private AudioController _audioController;
    private bool _isMultiplayer;
    /// <summary>
    /// Mirrors the include-bot check box. Each multiplayer bring-in resets it to false together
    /// with the box.
    /// </summary>
    private bool _includeAIInMultiplayer;
    /// <summary>
    /// Never assigned in this class, so it keeps the default 0, which is the two-player image.
    /// </summary>
    private int _firstImageIndex;
    
    #region MonoBehaviour Members
        
    /// <summary>
    /// Order matters here. Placements are fixed before anything animates. SetInitialStates needs
    /// TrackList and PlayerCountImages. InitializeiTweenEvents reads the screen size to patch the
    /// right-panel tween. The tween fields and event args stay null until this has run.
    /// </summary>
    private void Start()
    {
        DoResolutionAdjustments();
        // Finds the AudioController in the scene. NextScreenButtonSelected plays the race-button
        // sound through it, so the scene needs one.
        _audioController = (AudioController)FindObjectOfType(typeof(AudioController));
        _trackSelectionEventArgs = new TrackSelectionEventArgs();
        _screenNavEventArgs = new ScreenNavigationEventArgs();  
        
        SetInitialStates();
        InitializeiTweenEvents(); 
    }
    
    /// <summary>
    /// Picks a set of hard-coded placement rectangles by an exact match on Screen.width and
    /// Screen.height. A resolution not listed, including a listed one in the other orientation,
    /// falls through every branch and keeps the placements from the scene. Each branch reads a
    /// control's EZScreenPlacement component and replaces its relativeRectangle. Every referenced
    /// object must carry that component: otherwise GetComponent returns null and the next member
    /// access throws a NullReferenceException.
    /// </summary>
    private void DoResolutionAdjustments()
    {        
        // Only this branch, the 480x320 branch and the 2048x1536 branch also place the player-data
        // controls and the include-bot toggle.
        if(Screen.width == 1024 && Screen.height == 768)
        {
            // PositionOnScreen is called right after each rectangle is replaced, so the control
            // moves during Start rather than keeping its scene position.
            EZScreenPlacement ezScrPlacement = (EZScreenPlacement)RaceButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(110f,727.8f,430f, 70f);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)VehicleButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(110f,728f,430f, 70f);
            ezScrPlacement.PositionOnScreen(); 
            
            // The Next and Previous arrows share one rectangle in most branches. Only the 640x480
            // and 1280x720 branches give them different x values.
            ezScrPlacement = (EZScreenPlacement)NextButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-876f,62.5f,475.2f, 58f);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)PreviousButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-876f,62.5f,475.2f, 58f);
            ezScrPlacement.PositionOnScreen(); 
            
            // In every branch the three difficulty buttons share x and width. They differ at most
            // in y and height.
            ezScrPlacement = (EZScreenPlacement)EasyButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-622f,463f,183.5f, 228f);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)MediumButton.GetComponent(typeof(EZScreenPlacement));
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-622f,463f,183.5f, 233.5f);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)HardButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-622f,463f,183.5f, 228f);
            ezScrPlacement.PositionOnScreen(); 
            
            // At this resolution Tracks uses the same rectangle as the Easy and Hard buttons.
            ezScrPlacement = (EZScreenPlacement)Tracks.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-622f,463f,183.5f, 228f);
            ezScrPlacement.PositionOnScreen(); 
            
            // For the player-data controls this method sets only relativeRectangle and does not
            // call PositionOnScreen on them.
            ezScrPlacement = (EZScreenPlacement)PlayerDataNextButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(80f, 640f, 150f, 100f);
            ezScrPlacement = (EZScreenPlacement)PlayerDataPrevButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(80f, 640f, 150f, 100f);
            ezScrPlacement = (EZScreenPlacement)PlayerDataBackground.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(80f, 640f, 150f, 100f);
            ezScrPlacement = (EZScreenPlacement)PlayerDataTextImage.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(80f, 640f, 150f, 100f);
            // Every player-count image gets the same rectangle. They overlap, and only the active
            // one shows.
            for(int idx=0; idx<PlayerCountImages.Length; idx++)
            {
                ezScrPlacement = (EZScreenPlacement)PlayerCountImages[idx].GetComponent(typeof(EZScreenPlacement)); 
                ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(80f, 640f, 150f, 100f);
            }
            ezScrPlacement = (EZScreenPlacement)IncludeBot.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(755f, 655f, 75f, 40f);
            
            
        }
        else if(Screen.width == 480 && Screen.height == 320)    //for iPhone
        {
            // Rectangles for a 480x320 screen. This branch covers the same controls as the
            // 1024x768 branch, including the player-data widgets and the include-bot toggle.
            EZScreenPlacement ezScrPlacement = (EZScreenPlacement)RaceButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(55,300,210, 35);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)VehicleButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(55,300,210, 35);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)NextButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-363,26.5f,246, 34);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)PreviousButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-363,26.5f,246, 34);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)EasyButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-240f,203,105, 120);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)MediumButton.GetComponent(typeof(EZScreenPlacement));
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-240f,203,105, 119.5f);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)HardButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-240f,203,105, 118.5f);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)Tracks.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-240f,203,105, 120);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)PlayerDataNextButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(25, 260, 75, 40);
            ezScrPlacement = (EZScreenPlacement)PlayerDataPrevButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(25, 260, 75, 40);
            ezScrPlacement = (EZScreenPlacement)PlayerDataBackground.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(25, 260, 75, 40);
            ezScrPlacement = (EZScreenPlacement)PlayerDataTextImage.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(25, 260, 75, 40);
            for(int idx=0; idx<PlayerCountImages.Length; idx++)
            {
                ezScrPlacement = (EZScreenPlacement)PlayerCountImages[idx].GetComponent(typeof(EZScreenPlacement)); 
                ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(25, 260, 75, 40);
            }
            ezScrPlacement = (EZScreenPlacement)IncludeBot.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(320, 280, 75, 40);
        }
		else if(Screen.width == 800 && Screen.height == 480)    //for Nook
        {
            // This branch and every later one except 2048x1536 move only the race, vehicle, arrow,
            // difficulty and track controls. The player-data widgets keep their scene placement.
            EZScreenPlacement ezScrPlacement = (EZScreenPlacement)RaceButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(110,465,350, 70);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)VehicleButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(110,465,350, 70);
            ezScrPlacement.PositionOnScreen();
            
            ezScrPlacement = (EZScreenPlacement)NextButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-506,40,372, 68);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)PreviousButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-506,40,372, 68);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)EasyButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-320.5f,304.5f,157, 182);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)MediumButton.GetComponent(typeof(EZScreenPlacement));
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-320.5f,304.5f,157, 182);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)HardButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-320.5f,304.5f,157, 178);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)Tracks.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-320.5f,304.5f,157, 182);
            ezScrPlacement.PositionOnScreen(); 
        }
        else if(Screen.width == 854 && Screen.height == 480)
        {
            // Matches the 800x480 branch except for the x of the arrows, the difficulty buttons
            // and Tracks. For example, the arrows are at -478 here and at -506 there.
            EZScreenPlacement ezScrPlacement = (EZScreenPlacement)RaceButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(110,465,350, 70);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)VehicleButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(110,465,350, 70);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)NextButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-478,40,372, 68);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)PreviousButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-478,40,372, 68);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)EasyButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-293,304.5f,157, 182);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)MediumButton.GetComponent(typeof(EZScreenPlacement));
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-293,304.5f,157, 182);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)HardButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-293,304.5f,157, 178);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)Tracks.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-293,304.5f,157, 182);
            ezScrPlacement.PositionOnScreen(); 
        }
		else if(Screen.width == 1280 && Screen.height == 800)    //for Kindle Fire HD 8.9"
        {
            // Tracks sits at x -540, apart from the difficulty buttons at -573, unlike the
            // 1024x768 branch where they share a rectangle.
            EZScreenPlacement ezScrPlacement = (EZScreenPlacement)RaceButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(155f,760,580, 70);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)VehicleButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(155f,760,580, 70);
            ezScrPlacement.PositionOnScreen();
            
            ezScrPlacement = (EZScreenPlacement)NextButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-790.7f,65f,463.4f, 58);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)PreviousButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-790.7f,65f,463.4f, 58);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)EasyButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-573f,476f,210, 225);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)MediumButton.GetComponent(typeof(EZScreenPlacement));
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-573f,476f,210, 226);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)HardButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-573f,476f,210, 224);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)Tracks.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-540f,476f,210, 224);
            ezScrPlacement.PositionOnScreen(); 
        }
		 else if(Screen.width == 1280 && Screen.height == 752)    //for Galaxy Note
        {
            // Race and vehicle y is 712 here against 760 in the 1280x800 branch, a 48-pixel drop
            // that equals the difference in screen height (800 - 752).
            EZScreenPlacement ezScrPlacement = (EZScreenPlacement)RaceButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(155f,712,580, 70);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)VehicleButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(155f,712,580, 70);
            ezScrPlacement.PositionOnScreen();
            
            ezScrPlacement = (EZScreenPlacement)NextButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-725.5f,62,478, 58);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)PreviousButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-725.5f,62,478, 58);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)EasyButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-494.2f,455.8f,210, 230);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)MediumButton.GetComponent(typeof(EZScreenPlacement));
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-494.2f,455.8f,210, 233);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)HardButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-494.2f,456,210, 230);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)Tracks.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-476,456,210, 224);
            ezScrPlacement.PositionOnScreen(); 
        }
		else if(Screen.width == 960 && Screen.height == 540)    //for Android devices like Galaxy Nexus
        {
            // Tracks is offset from the difficulty buttons here as well: x -336 against -362.
            EZScreenPlacement ezScrPlacement = (EZScreenPlacement)RaceButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(116f,510,460, 70);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)VehicleButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(116f,510,460, 70);
            ezScrPlacement.PositionOnScreen();
            
            ezScrPlacement = (EZScreenPlacement)NextButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-538f,45,420, 68);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)PreviousButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-538f,45,420, 68);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)EasyButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-362f,343,210, 203);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)MediumButton.GetComponent(typeof(EZScreenPlacement));
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-362f,343,210, 204);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)HardButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-362f,343,210, 202);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)Tracks.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-336f,343,210, 203);
            ezScrPlacement.PositionOnScreen(); 
        }
		else if(Screen.width == 640 && Screen.height == 480)    //for iPad 1, 2
        {
            // At this size Tracks uses a different y and size from the difficulty buttons: y 321
            // and 210 by 203, against y 286 and 212 by 133.
            EZScreenPlacement ezScrPlacement = (EZScreenPlacement)RaceButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(75f,450,225, 70);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)VehicleButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(75f,450,225, 70);
            ezScrPlacement.PositionOnScreen();
            
            ezScrPlacement = (EZScreenPlacement)NextButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-538f,38.5f,278, 68);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)PreviousButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-540f,38.5f,278, 68);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)EasyButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-494f,286,212, 133);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)MediumButton.GetComponent(typeof(EZScreenPlacement));
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-494f,286,212, 133);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)HardButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-494f,286,212, 133);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)Tracks.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-387f,321,210, 203);
            ezScrPlacement.PositionOnScreen(); 
        } 
        else if (Screen.width == 800 && Screen.height == 600)
        {
            // The race and vehicle rectangles in this branch have a height of -180, unlike every
            // other branch. They are applied exactly as given.
            EZScreenPlacement ezScrPlacement = (EZScreenPlacement)RaceButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(75f,450,315, -180);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)VehicleButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(75f,450,315, -180);
            ezScrPlacement.PositionOnScreen();
            
            ezScrPlacement = (EZScreenPlacement)NextButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-692f,50f,388, 68);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)PreviousButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-692f,50f,388, 68);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)EasyButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-507f, 375, 170, 208);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)MediumButton.GetComponent(typeof(EZScreenPlacement));
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-507, 375, 170, 208);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)HardButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-507f, 375, 170, 208);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)Tracks.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-489.5f,363.5f,157, 182);
            ezScrPlacement.PositionOnScreen(); 
        }
		else if(Screen.width == 2048 && Screen.height == 1536)    //for iPad 3, 4
        {
            // The player-data rectangles in this branch are exactly double the 1024x768 ones, for
            // example (80, 640, 150, 100) becomes (160, 1280, 300, 200). The include-bot toggle
            // doubles its x and y but keeps a 75 by 40 size.
            EZScreenPlacement ezScrPlacement = (EZScreenPlacement)RaceButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(220f,1450,860, 70);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)VehicleButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(220f,1450,860, 70);
            ezScrPlacement.PositionOnScreen();
            
            ezScrPlacement = (EZScreenPlacement)NextButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-1753f,124f,950, 58);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)PreviousButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-1753f,124f,950, 58);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)EasyButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-886f,926,10, 456);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)MediumButton.GetComponent(typeof(EZScreenPlacement));
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-886f,920,10, 456);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)HardButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-886f,925f,10, 456);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)Tracks.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-1250f,830f,366, 228);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)PlayerDataNextButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(160, 1280, 300, 200);
            ezScrPlacement = (EZScreenPlacement)PlayerDataPrevButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(160, 1280, 300, 200);
            ezScrPlacement = (EZScreenPlacement)PlayerDataBackground.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(160, 1280, 300, 200);
            ezScrPlacement = (EZScreenPlacement)PlayerDataTextImage.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(160, 1280, 300, 200);
            for(int idx=0; idx<PlayerCountImages.Length; idx++)
            {
                ezScrPlacement = (EZScreenPlacement)PlayerCountImages[idx].GetComponent(typeof(EZScreenPlacement)); 
                ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(160, 1280, 300, 200);
            }
            ezScrPlacement = (EZScreenPlacement)IncludeBot.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(1510, 1310, 75, 40);
        } 
		else if(Screen.width == 1280 && Screen.height == 720)
        {
            // Previous sits 65 to the left of Next here (-685 against -620). In most other
            // branches the two arrows share one rectangle.
            EZScreenPlacement ezScrPlacement = (EZScreenPlacement)RaceButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(155f,690,580, 70);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)VehicleButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(155f,690,580, 70);
            ezScrPlacement.PositionOnScreen();
            
            ezScrPlacement = (EZScreenPlacement)NextButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-620f,59f,428, 58);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)PreviousButton.GetComponent(typeof(EZScreenPlacement));   
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-685f,59f,428, 58);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)EasyButton.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-468.5f,430.5f,210, 205);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)MediumButton.GetComponent(typeof(EZScreenPlacement));
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-468.5f,430.5f,210, 208);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)HardButton.GetComponent(typeof(EZScreenPlacement)); 
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-468.5f,430.5f,210, 205);
            ezScrPlacement.PositionOnScreen(); 
            
            ezScrPlacement = (EZScreenPlacement)Tracks.GetComponent(typeof(EZScreenPlacement));  
            ezScrPlacement.rectRelativeTo.relativeRectangle = new Rect(-426f,430,210, 205);
            ezScrPlacement.PositionOnScreen(); 
        }
    }
    
    #endregion    
    
    /// <summary>
    /// Looks up each named tween on the object that holds it, so the names must match events
    /// defined on those objects. Between fetching the right-panel bring-in and the rest, it
    /// rewrites that tween's x target for the listed resolutions. Other resolutions keep the value
    /// stored on the event.
    /// </summary>
    private void InitializeiTweenEvents()
    {
        _bringInSelectionPanel = iTweenEvent.GetEvent(SelectionPanel, "BringInSelectionPanel");
        _bringInRaceButton = iTweenEvent.GetEvent(RaceButtonObj, "BringInRaceButton");
        _bringInRightPanel = iTweenEvent.GetEvent(RightPanel, "BringInRightPanel");
        
        if(Screen.width == 1024 && Screen.height == 768)
        {
            // diff is 640 / height - 1. At 768 that is about -0.1667, so x + x * diff equals x *
            // 640 / 768; for example an x of 120 becomes 100.
            float diff = (640f / Screen.height)-1;
            
            // The stored value is unboxed as float. It must have been stored as a float, or the
            // cast throws an InvalidCastException.
            float rightPanelX = (float)_bringInRightPanel.Values["x"];
            rightPanelX = rightPanelX + (rightPanelX * diff);
            
            _bringInRightPanel.Values["x"] = rightPanelX;
            
        }   
        else if(Screen.width == 2048 && Screen.height == 1536)    //for iPad 3, 4
        {
            // This branch and the later ones replace x outright instead of scaling the stored
            // value.
            _bringInRightPanel.Values["x"] = 85;
        }
        else if(Screen.width == 800 && Screen.height == 480)
        {
            _bringInRightPanel.Values["x"] = 116.5f;;
        }
        else if(Screen.width == 854 && Screen.height == 480)
        {
            _bringInRightPanel.Values["x"] = 127.5f;;
        }
        else if(Screen.width == 1280 && Screen.height == 800)    //for Kindle Fire HD 8.9"
        {
            _bringInRightPanel.Values["x"] = 110;
        }
        else if(Screen.width == 1280 && Screen.height == 752)    //for Galaxy Note
        {
            _bringInRightPanel.Values["x"] = 121;
        }
        else if(Screen.width == 960 && Screen.height == 540)    //for Android devices like Galaxy Nexus
        {
            _bringInRightPanel.Values["x"] = 129;
        }
        else if(Screen.width == 640 && Screen.height == 480)    //for iPad 1,2
        {
            _bringInRightPanel.Values["x"] = 83.5f;
        }  
        else if(Screen.width == 800 && Screen.height == 600)
        {
            _bringInRightPanel.Values["x"] = 83.8f;
        }  
        else if(Screen.width == 1280 && Screen.height == 720)
        {
            _bringInRightPanel.Values["x"] = 128;
        }
        
        
        
        // The remaining tweens are fetched after the x patch and are not adjusted for screen size.
        _bringInVehicleButton = iTweenEvent.GetEvent(VehicleButton, "BringInVehicleButton");
        _bringInTrackPanel = iTweenEvent.GetEvent(TrackPanel, "BringInTrackPanel");
        _dismissSelectionPanel = iTweenEvent.GetEvent(SelectionPanel, "DismissSelectionPanel");
        _dismissRaceButton = iTweenEvent.GetEvent(RaceButtonObj, "DismissRaceButton");
        _dismissRightPanel = iTweenEvent.GetEvent(RightPanel, "DismissRightPanel");
        _dismissVehicleButton = iTweenEvent.GetEvent(VehicleButton, "DismissVehicleButton");
        _dismissTrackPanel = iTweenEvent.GetEvent(TrackPanel, "DismissTrackPanel");
    }
    
    /// <summary>
    /// Puts the screen in its hidden starting state. The track screen and the race and vehicle
    /// buttons are deactivated, and Previous is disabled because index 0 is the first track.
    /// Entries 0 and 1 of TrackList get new TrackData with fixed type, length, Easy difficulty and
    /// lap count. Any later entries keep the Track they already hold.
    /// </summary>
    private void SetInitialStates()
    {
        PreviousButton.controlIsEnabled = false;
        NextButton.controlIsEnabled = true;
        TrackScreen.SetActiveRecursively(false);
        RaceButtonObj.SetActiveRecursively(false);
        VehicleButton.SetActiveRecursively(false);
        _currentIndex = 0;
       
        // With fewer than two TrackList entries these writes throw an IndexOutOfRangeException.
        TrackList[0].Track = new TrackData();
        TrackList[0].Track.TrackType = TrackType.FarmersField;
        TrackList[0].Track.TrackLengthMeters = 10;
        TrackList[0].Track.TrackDifficultyLevel = TrackDifficultyLevel.Easy;
        TrackList[0].Track.LapCount = 2;
        
        TrackList[1].Track = new TrackData();
        TrackList[1].Track.TrackType = TrackType.CountryRoad;
        TrackList[1].Track.TrackLengthMeters = 10;
        TrackList[1].Track.TrackDifficultyLevel = TrackDifficultyLevel.Easy;
        TrackList[1].Track.LapCount = 1;
        
        _playerCountImageIndex = 0;
        // Derived from the array so that the bring-in and the arrow handlers agree on the last
        // index. An empty array gives -1.
        _lastImageIndex = PlayerCountImages.Length - 1;
        _isActive = false;
    }
    
    #region Update
    
    /// <summary>
    /// Empty. All the work runs in the input handlers and the coroutines.
    /// </summary>
    private void Update()
    {
    }
    
    #endregion
    #region BringInTrackScreen
    
    /// <summary>
    /// Stores the mode and the player cap, then starts the bring-in coroutine by name. The
    /// coroutine maps the cap to image index maxPlayersAllowed - 2, so only caps from 2 to
    /// PlayerCountImages.Length + 1 select an image. A cap outside that range leaves every image
    /// hidden.
    /// </summary>
    public void BringInTrackScreen(bool isMultiplayer, int maxPlayersAllowed)   
    {   
        _isMultiplayer = isMultiplayer;
        _maxPlayerCount = maxPlayersAllowed;
        StartCoroutine("BringInTrackScreenHelper");
    }
    
    /// <summary>
    /// Activates the screen, then either sets up the player-count widgets for multiplayer or hides
    /// them. It resets to the first track with Medium difficulty and plays all five bring-in
    /// tweens. Only after 0.5 seconds does it set _isActive and refresh the buttons, so input
    /// during the slide-in is ignored.
    /// </summary>
    private IEnumerator BringInTrackScreenHelper()
    {        
        TrackScreen.SetActiveRecursively(true);
        
        if(_isMultiplayer)
        {
            PlayerDataObj.SetActiveRecursively(true);

            // For example, a cap of 4 gives index 2, the third image, and a cap of 2 gives index
            // 0.
            _playerCountImageIndex = _maxPlayerCount - 2;
            for (int i = 0; i<PlayerCountImages.Length; i++)
            {
                if(_playerCountImageIndex == i)
                {
                    PlayerCountImages[i].SetActiveRecursively(true);
                }
                else
                {
                    PlayerCountImages[i].SetActiveRecursively(false);
                }
            }
            // The ends of the range disable one arrow; a middle index enables both.
            if(_playerCountImageIndex == _firstImageIndex)
            {
                // At index 0 only the up arrow works. A cap of 2 therefore can't be lowered
                // further.
                PlayerDataNextButton.SetState(HelpController.NORMAL);
                PlayerDataNextButton.controlIsEnabled = true;
                PlayerDataPrevButton.SetState(HelpController.DISABLED);
                PlayerDataPrevButton.controlIsEnabled = false;
            }else if (_playerCountImageIndex == _lastImageIndex)
            {
                PlayerDataNextButton.SetState(HelpController.DISABLED);
                PlayerDataNextButton.controlIsEnabled = false;
                PlayerDataPrevButton.SetState(HelpController.NORMAL);
                PlayerDataPrevButton.controlIsEnabled = true;
            }else
            {
                PlayerDataNextButton.SetState(HelpController.NORMAL);
                PlayerDataNextButton.controlIsEnabled = true;
                PlayerDataPrevButton.SetState(HelpController.NORMAL);
                PlayerDataPrevButton.controlIsEnabled = true;
            }
            // Each multiplayer bring-in clears the bot option in both the check box and the flag,
            // so the two start out in agreement.
            IncludeBot.SetActiveRecursively(true);
            IncludeBotCheckBox.SetToggleState(0);
            _includeAIInMultiplayer = false;
        }
        else
        {
            PlayerDataObj.SetActiveRecursively(false);
            IncludeBot.SetActiveRecursively(false);
        }
        
        
        // Entry 0 is skipped because it is the track shown after bring-in. Every other entry has
        // its name, description, loop, miles and model hidden.
        for (int i = 1; i < TrackList.Length; i++)
        {
            TrackList[i].NameGameObject.SetActiveRecursively(false);
            TrackList[i].DescriptionGameObject.SetActiveRecursively(false);
            TrackList[i].Loop.SetActiveRecursively(false);
            TrackList[i].Miles.SetActiveRecursively(false);
            TrackList[i].TrackGameObject.SetActiveRecursively(false);
        }
        
        TrackForTeaserVersion.SetActiveRecursively(false);
        _currentIndex = 0;
        // Sets the Medium radio button and the level together, so the display and _selectedLevel
        // match.
        MediumButton.Value = true;
        _selectedLevel = TrackDifficultyLevel.Medium;
        _bringInRaceButton.Play();
        _bringInVehicleButton.Play();
        _bringInTrackPanel.Play();
        _bringInRightPanel.Play();
        _bringInSelectionPanel.Play();
        // The wait is a fixed 0.5 seconds. It is not read from the tweens, so longer tweens would
        // still be moving when input reopens.
        yield return new WaitForSeconds(0.5f);
        _isActive = true;
        SetButtonStates();
    }
    
    /// <summary>
    /// Started by name from the back and confirm handlers, with the destination screen as its
    /// single argument. It plays all five dismiss tweens, waits 0.5 seconds, deactivates the whole
    /// screen and resets the index. Only then does it raise ScreenDismissed, so listeners act after
    /// the slide-out.
    /// </summary>
    private IEnumerator DismissTrackScreen (ScreenItem toScreen)
    {
        // Input stays locked from here until the next bring-in, so a second tap cannot dismiss
        // the screen again.
        _isActive = false;
        _dismissRaceButton.Play();
        _dismissVehicleButton.Play();
        _dismissTrackPanel.Play();
        _dismissRightPanel.Play();
        _dismissSelectionPanel.Play();
        yield return new WaitForSeconds(0.5f);
        TrackScreen.SetActiveRecursively(false);
        _currentIndex = 0;
        // The shared navigation args are refilled on every dismissal just before the raise.
        _screenNavEventArgs.FromScreen = ScreenItem.TrackSelection;
        _screenNavEventArgs.ToScreen = toScreen;
        OnScreenDismissed(_screenNavEventArgs);
    }
    #endregion
    
    #region Selection Event Handlers:

    /// <summary>
    /// Ignored during a transition or at the last track. With three tracks, for example, index 2 is
    /// the last, so a tap there does nothing. Otherwise it passes +1 to the navigation coroutine,
    /// the single argument that StartCoroutine by name allows.
    /// </summary>
    public void NextButtonSelected()   
    {
        if(_isActive)
        {
            if(_currentIndex < TrackList.Length - 1)
            {
                StartCoroutine("NavigationButtonSelectedHelper",1);
            }
        }
    }
    
    /// <summary>
    /// Ignored during a transition or at index 0. Otherwise it passes -1 to the navigation
    /// coroutine, so the index can't go below 0.
    /// </summary>
    public void PreviousButtonSelected()
    {
        if(_isActive)
        {
            if(_currentIndex > 0)
            {
                StartCoroutine("NavigationButtonSelectedHelper", -1);
            }
        }
    }
    
    /// <summary>
    /// Moves the player count up one step. It hides the current image, advances the index and,
    /// while still in range, shows the next image and adds one to _maxPlayerCount. It turns Prev
    /// back on and disables Next at the last image. It runs whether or not _isActive is set. With
    /// three images, for example: index 0 (2 players), then 1 (3), then 2 (4), where Next turns
    /// off.
    /// </summary>
    public void PlayerDataNextButtonSelected()
    {
        PlayerCountImages[_playerCountImageIndex].SetActiveRecursively(false);
        _playerCountImageIndex++;
        if(_playerCountImageIndex < PlayerCountImages.Length)
        {
            PlayerCountImages[_playerCountImageIndex].SetActiveRecursively(true);
            _maxPlayerCount++;
        }

        if(!PlayerDataPrevButton.controlIsEnabled)
        {
            PlayerDataPrevButton.SetState(HelpController.NORMAL);
            PlayerDataPrevButton.controlIsEnabled = true;
        }
        if(_playerCountImageIndex == (PlayerCountImages.Length - 1))
        {
            PlayerDataNextButton.SetState(HelpController.DISABLED);
            PlayerDataNextButton.controlIsEnabled = false;
        }
    }
    
    /// <summary>
    /// Mirror of the up arrow. It hides the current image and steps the index down, disabling Prev
    /// on reaching _firstImageIndex, which is the two-player image. It turns Next back on, then
    /// shows the new image and subtracts one from _maxPlayerCount. Only the disabled Prev arrow
    /// stops further calls at index 0.
    /// </summary>
    public void PlayerDataPrevButtonSelected()
    {
        PlayerCountImages[_playerCountImageIndex].SetActiveRecursively(false);
        _playerCountImageIndex--;
        if(_playerCountImageIndex == _firstImageIndex )     //max 2 player index is 0
        {
            PlayerDataPrevButton.SetState(HelpController.DISABLED);
            PlayerDataPrevButton.controlIsEnabled = false;
        }
        if(!PlayerDataNextButton.controlIsEnabled)
        {
            PlayerDataNextButton.SetState(HelpController.NORMAL);
            PlayerDataNextButton.controlIsEnabled = true;
        }
        
        PlayerCountImages[_playerCountImageIndex].SetActiveRecursively(true);
        _maxPlayerCount--;
    }
    
    /// <summary>
    /// Swaps the displayed track in two halves of 0.5 seconds, with _isActive false throughout so
    /// no second navigation or confirm can start. The old track's text goes first, then the
    /// selection panel slides out. While the panel is off screen, the old model is hidden and the
    /// index moves by indexAddFactor. Then the new track's model and text appear and the panel
    /// slides back in.
    /// </summary>
    private IEnumerator NavigationButtonSelectedHelper(int indexAddFactor)
    {
        _isActive = false;
        TrackList[_currentIndex].NameGameObject.SetActiveRecursively(false);
        TrackList[_currentIndex].DescriptionGameObject.SetActiveRecursively(false);
        TrackList[_currentIndex].Loop.SetActiveRecursively(false);
        TrackList[_currentIndex].Miles.SetActiveRecursively(false);
        
        _dismissSelectionPanel.Play();
        yield return new WaitForSeconds(0.5f);
        
        TrackList[_currentIndex].TrackGameObject.SetActiveRecursively(false);
        // The caller has already checked the bounds, so the result stays between 0 and
        // TrackList.Length - 1.
        _currentIndex = _currentIndex + indexAddFactor;


        // Both branches hide the teaser track object and show the model of the entry at the new
        // index.
        if(_currentIndex > 0)
        {
            TrackForTeaserVersion.SetActiveRecursively(false);
            TrackList[_currentIndex].TrackGameObject.SetActiveRecursively(true);
        }
        else
        {
            TrackForTeaserVersion.SetActiveRecursively(false);
            TrackList[_currentIndex].TrackGameObject.SetActiveRecursively(true);
        }
        
        TrackList[_currentIndex].NameGameObject.SetActiveRecursively(true);
        TrackList[_currentIndex].DescriptionGameObject.SetActiveRecursively(true);
        TrackList[_currentIndex].Loop.SetActiveRecursively(true);
        TrackList[_currentIndex].Miles.SetActiveRecursively(true);

        _bringInSelectionPanel.Play();
        yield return new WaitForSeconds(0.5f);
        _isActive = true;
        // Refreshes the arrows for the new index. Reaching index 0, for example, disables
        // Previous.
        SetButtonStates();
    }
    
    /// <summary>
    /// Goes back to vehicle selection through the dismiss coroutine. Nothing is selected, and
    /// ScreenDismissed is the only event raised.
    /// </summary>
    public void BackButtonSelected()
    {
        if(_isActive)
        {
            StartCoroutine("DismissTrackScreen", ScreenItem.VehicleSelection);
        }
    }
    
    /// <summary>
    /// Confirms the current track. In multiplayer with a cap of 2 and the bot option on, it shows
    /// an alert and returns, leaving the screen active so the settings can be changed. Otherwise it
    /// plays the race-button sound and writes the chosen difficulty onto the selected track. It
    /// raises TrackSelected, then MaxPlayerCountSelected in multiplayer, and starts the dismissal
    /// toward the connected-players screen or, in single player, NotApplicable.
    /// </summary>
    public void NextScreenButtonSelected()
    {
        if(_isActive)
        {
            if(_isMultiplayer &&  _maxPlayerCount == 2 && _includeAIInMultiplayer)
            {
                MessageController.BringInAlertScreen(string.Empty, "A Multiplayer game requires atleast two human players.", MessageDialogType.Ok);
                return;
            }

            _audioController.PlaySFXAudioClip(AudioClipItem.RaceButtonSelection, false);
            
            // Maps indices 0 to 2 to the matching entry. Any other index leaves _selectedTrack
            // unchanged from the previous confirm, which is null before any confirm.
            switch (_currentIndex)
            {
            case 0:
                _selectedTrack = TrackList[0];
                break;
            case 1:
                _selectedTrack = TrackList[1];
                break;
            case 2:
                _selectedTrack = TrackList[2];
                break;          
            }
            
            if(TrackSelected != null)
            {                
                // The difficulty is written into the args' track just before the raise. Listeners
                // therefore see the level picked with the radio buttons, not the Easy value set in
                // SetInitialStates.
                _trackSelectionEventArgs.SelectedTrack = _selectedTrack.Track;
                _trackSelectionEventArgs.SelectedTrack.TrackDifficultyLevel = _selectedLevel;
                TrackSelected(this, _trackSelectionEventArgs);
            }

            if(_isMultiplayer)
            {
                if(MaxPlayerCountSelected != null)
                {
                    // Each raise gets a new args object, unlike the shared track and navigation
                    // args.
                    MultiplayerCountEventArgs playerCountEventArgs = new MultiplayerCountEventArgs();
                    playerCountEventArgs.MaxPlayerCount = _maxPlayerCount;
                    playerCountEventArgs.IncludeAI = _includeAIInMultiplayer;
                    MaxPlayerCountSelected(this, playerCountEventArgs);
                }
                // Dismissal starts even when neither event has a listener.
                StartCoroutine("DismissTrackScreen", ScreenItem.ConnectedPlayersScreen);
            }
            else
            {
                StartCoroutine("DismissTrackScreen", ScreenItem.NotApplicable);
            }
        }
    }
    
    /// <summary>
    /// Acts only while this radio button reads true, so a call made as the button turns off changes
    /// nothing. During a transition the level stays as it was.
    /// </summary>
    public void EasyButtonSelected()  
    {
        if(_isActive && EasyButton.Value == true)
        {
            _selectedLevel = TrackDifficultyLevel.Easy;
        }
    }
    
    /// <summary>
    /// Same rule as the Easy handler. Medium is also the level every bring-in sets, together with
    /// its button.
    /// </summary>
    public void MediumButtonSelected()  
    {
        if(_isActive && MediumButton.Value == true)
        {
            _selectedLevel = TrackDifficultyLevel.Medium;                      
        }
    }

    /// <summary>
    /// Same rule as the Easy handler, setting Hard.
    /// </summary>
    public void HardButtonSelected()   
    {
        if(_isActive && HardButton.Value == true)
        {
            _selectedLevel = TrackDifficultyLevel.Hard;            
        }
    }
    #endregion

    /// <summary>
    /// Raises ScreenDismissed only when a listener is attached, so a null delegate is never
    /// invoked.
    /// </summary>
    private void OnScreenDismissed(ScreenNavigationEventArgs eventArgs)
    {
        if(ScreenDismissed != null)
        {
            ScreenDismissed(this, eventArgs);
        }
    }
    
    /// <summary>
    /// Uses the same guarded raise for TrackSelected with caller-supplied args.
    /// </summary>
    private void OnTrackSelected(TrackSelectionEventArgs trackEventArgs)
    {
        if(TrackSelected != null)
        {
            TrackSelected(this, trackEventArgs);
        }
    }
    
    /// <summary>
    /// Enables the race and difficulty controls, then sets the track arrows from _currentIndex:
    /// Previous is off at index 0, Next is off at the last index, and both are on in between. With
    /// three tracks, for example, index 1 enables both and index 2 enables only Previous. With a
    /// single track, index 0 leaves Next enabled, but the bounds check in NextButtonSelected still
    /// blocks the move.
    /// </summary>
    private void SetButtonStates()
    {
        RaceButton.controlIsEnabled = true;
        EasyButton.controlIsEnabled = true;
        MediumButton.controlIsEnabled = true;
        HardButton.controlIsEnabled = true;
        if(_currentIndex == 0)
        {
            PreviousButton.controlIsEnabled = false;
            NextButton.controlIsEnabled = true;
        }else
        {
            PreviousButton.controlIsEnabled = true;
            if(_currentIndex == TrackList.Length - 1)
            {
                NextButton.controlIsEnabled = false;
            }else
            {
                NextButton.controlIsEnabled = true;
                
            }
        }
    }

    /// <summary>
    /// Maps the toggle's StateNum to the flag. A state of 1 includes the bot; any other state
    /// leaves it out. The change is applied only while _isActive is true.
    /// </summary>
    public void IncludeBotChanged()
    {
        if(_isActive)
        {
            _includeAIInMultiplayer = (IncludeBotCheckBox.StateNum == 1)? true : false;
        }
    }
}
