/*
 * Drives the in-race heads-up display from a GameState that must be assigned before the HUD is
 * shown. ShowHUD or ShowMultiplayerHUD picks the route map for the track, creates map markers for
 * the other vehicles once, and turns on per-frame updates; HideHUD and PauseButtonSelected turn
 * them off. While active, Update moves the speed needle and map markers every frame, refreshes
 * times, lap, position and the wrong-way warning about once a second, and advances the timer of
 * any running power-up. Power-up buttons start a fixed-length timer and raise PowerupActivated;
 * when the timer runs out the use is counted, PowerupExhausted is raised and the remaining counts
 * and button states are recomputed.
 */
using System;
using UnityEngine;


public class HUDController : MonoBehaviour
{
    /// <summary>
    /// Speed that maps to the full needle sweep in UpdateSpeed; higher speeds turn the needle past
    /// the end of that sweep.
    /// </summary>
    private const int TRACTOR_MAX_SPEED = 100;
    private const float MPS_TO_MPH_FACTOR = 2.236936f;
    /// <summary>
    /// Seconds each power-up stays on once activated; UpdatePowerupStatus ends it on the frame its
    /// timer reaches this value.
    /// </summary>
    private const float MAXIMUM_TIME_FOR_STICKY_WHEELS_ACTIVATION = 30.0f;
    private const float MAXIMUM_TIME_FOR_SPEED_BOOST_ACTIVATION = 30.0f;
    private const float MAXIMUM_TIME_FOR_POINT_DOUBLER_ACTIVATION = 30.0f;
    private const float MAXIMUM_TIME_FOR_SUPER_STRENGTH_ACTIVATION = 30.0f;
    /// <summary>
    /// Per-game cap on each power-up, reset by SetupPowerups; a cap of zero makes
    /// UpdatePowerupButtonState use only the player's owned count, as it does for super strength.
    /// </summary>
    private const int MAX_STICKY_WHEELS_PER_GAME = 2;
    private const int MAX_SPEED_BOOST_PER_GAME = 2;
    private const int MAX_POINT_DOUBLER_PER_GAME = 2;
    private const int MAX_SUPER_STRENGTH_PER_GAME = 0;
    /// <summary>
    /// Minimum seconds between refreshes of the text fields and the wrong-way check in Update; the
    /// comparison is strict, so a refresh needs slightly more than this interval to have passed.
    /// </summary>
    private const float kHudUpdateInterval = 1.0f;

    public SpriteText PositionText;
    public SpriteText LapText;
    public SpriteText TotalTimeText;
    public SpriteText LapTimeText;
    public SpriteText TotalPositionsText;
    public SpriteText TotalLapsText;

    public GameObject HUDScreen;
    public GameObject NeedleObject;
    public GameObject DialFrame;
    public UIButton PauseButton;
    public UIButton CameraButton;

    public UIButton StickyWheelsButton;
    public UIButton SpeedBoostButton;
    public UIButton PointDoublerButton;
    public UIButton SuperStrengthButton;

    public SpriteText StickyWheelsCount;
    public SpriteText SpeedBoostCount;
    public SpriteText PointDoublerCount;
    public SpriteText SuperStrengthCount;

    public GameObject StickyWheelsActiveIndicator;
    public GameObject SpeedBoostActiveIndicator;
    public GameObject PointDoublerActiveIndicator;
    public GameObject SuperStrengthActiveIndicator;

    public GameObject RouteMapLevel1;
    public GameObject RouteMapLevel2;

    public GameObject MyTractorObject;
    public GameObject OtherTractorObjectPrefab;
    /// <summary>
    /// Route-map markers for every vehicle except the player, matched to VehicleMapCoordinates from
    /// index 1 on; created by the first ShowHUD or ShowMultiplayerHUD call and reused afterwards.
    /// </summary>
    private GameObject[] _otherTractorObjects;

    public GameObject WrongWayIndicator;
    public GameObject LeftIndicator;
    public GameObject RightIndicator;

    public GameObject PowerUps;
    public GameObject ActiveHUDGUI;


    /// <summary>
    /// Speedometer local positions for the first-person view, indexed by the vehicle type's integer
    /// value minus one.
    /// </summary>
    public Vector3[] FirstPersonSpeedometerPositions;
    public GameObject Speedometer;


    public event PauseButtonClickedDelegate PauseButtonClicked;
    public event CameraToggleButtonClickedDelegate CameraToggleButtonClicked;

    public event PowerupActivatedDelegate PowerupActivated;
    public event PowerupExhaustedDelegate PowerupExhausted;
    
    private GameState _gameState;
    private AudioController _audioController;
    private bool _isStickyWheelsActive = false;
    /// <summary>
    /// Seconds since sticky wheels was activated; the other _timeSince fields work the same way for
    /// their own power-ups.
    /// </summary>
    private float _timeSinceStickyWheelsActive;

    private bool _isSpeedBoostActive = false;
    private float _timeSinceSpeedBoostActive;

    private bool _isPointDoublerActive = false;
    private float _timeSincePointDoublerActive;

    private bool _isSuperStrengthActive = false;
    private float _timeSinceSuperStrengthActive;

    /// <summary>
    /// Gates all work in Update; set true by ShowHUD, ShowMultiplayerHUD or SetActiveHUDGUI(true),
    /// and false by HideHUD, PauseButtonSelected or SetActiveHUDGUI(false).
    /// </summary>
    private bool _isActive = false;
    /// <summary>
    /// Mirrors whether the warning is shown, so Update starts or stops it only when GameState's
    /// wrong-way flag changes rather than on every refresh.
    /// </summary>
    private bool _isWrongWayActive = false;

    /// <summary>
    /// Power-ups whose full duration has run out since SetupPowerups; a use is counted on
    /// exhaustion, not on activation.
    /// </summary>
    private int _noOfStickyWheelsUsed = 0;
    private int _noOfSpeedBoostUsed = 0;
    private int _noOfPointDoublerUsed = 0;
    private int _noOfSuperStrengthUsed = 0;
    
    /// <summary>
    /// Time.time of the last text refresh, compared against kHudUpdateInterval in Update.
    /// </summary>
    private float _lastHudUpdateTime = 0f;
    
    
    public GameState GameState
    {
        get { return _gameState; }
        set { _gameState = value; }
    }

    /// <summary>
    /// Each On... method raises its event only when a handler is attached, because invoking a null
    /// delegate would throw.
    /// </summary>
    public void OnPauseButtonClicked(EventArgs eventArgs)
    {
        if (PauseButtonClicked != null)
        {
            PauseButtonClicked(this, eventArgs);
        }
    }

    public void OnCameraToggleButtonClicked(EventArgs eventArgs)
    {
        if (CameraToggleButtonClicked != null)
        {
            CameraToggleButtonClicked(this, eventArgs);
        }
    }

    public void OnPowerupActivated(PowerupEventArgs eventArgs)
    {
        if (PowerupActivated != null)
        {
            PowerupActivated(this, eventArgs);
        }
    }

    public void OnPowerupExhausted(PowerupEventArgs eventArgs)
    {
        if (PowerupExhausted != null)
        {
            PowerupExhausted(this, eventArgs);
        }
    }
	
	// Use this for initialization
	void Start()
	{
	    // Looked up once and possibly null, so every audio call below checks it first.
	    _audioController = (AudioController)FindObjectOfType(typeof (AudioController));

        // SetActiveHUDGUI enables the pause and camera buttons but also sets _isActive, which is
        // cleared again at the end so Update does nothing until ShowHUD or ShowMultiplayerHUD has
        // created the markers UpdateRouteMap needs.
        SetActiveHUDGUI(true);

        LeftIndicator.renderer.enabled = false;
        RightIndicator.renderer.enabled = false;

	    _isActive = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (_isActive)
	    {
	        // Power-up timers advance every frame, but only while at least one power-up is
	        // running.
	        if (_isStickyWheelsActive || _isPointDoublerActive || _isSpeedBoostActive || _isSuperStrengthActive)
	        {
                UpdatePowerupStatus();
	        }

	        // Example: with the last refresh at 10.0 s, the text next updates on the first frame
	        // after 11.0 s.
	        if ((Time.time - _lastHudUpdateTime) > kHudUpdateInterval)
	        {
	            _lastHudUpdateTime = Time.time;

	            UpdateLapTimeElapsed(_gameState.LapTimeElapsed);
	            UpdateTotalTime(_gameState.RaceTimeElapsed);

	            if ((_gameState.IsPlayerHeadingWrongWay && !_isWrongWayActive))
	            {
	                ShowWrongWay();
	            }
	            else if ((!_gameState.IsPlayerHeadingWrongWay && _isWrongWayActive))
	            {
	                HideWrongWay();
	            }

	            UpdateCurrentLap(_gameState.PlayerCurrentLap);
	            UpdateCurrentPosition(_gameState.PlayerCurrentPosition);
	        }

	        // The needle and map markers move every frame, unlike the text above, which is
	        // throttled.
	        UpdateSpeed(_gameState.CurrentSpeedMilesPerHour);
            UpdateRouteMap(_gameState.VehicleMapCoordinates);
	    }
	}

    /// <summary>
    /// Only ShowHUD calls this; it clears per-game usage, refreshes counts and buttons, hides every
    /// active indicator and stops every running power-up.
    /// </summary>
    private void SetupPowerups()
    {
        _noOfStickyWheelsUsed = 0;
        _noOfSpeedBoostUsed = 0;
        _noOfPointDoublerUsed = 0;
        _noOfSuperStrengthUsed = 0;

        UpdatePowerupButtonState();

        StickyWheelsActiveIndicator.active = false;
        SpeedBoostActiveIndicator.active = false;
        PointDoublerActiveIndicator.active = false;
        SuperStrengthActiveIndicator.active = false;

        _isStickyWheelsActive = false;
        _isSpeedBoostActive = false;
        _isPointDoublerActive = false;
        _isSuperStrengthActive = false;
    }

    /// <summary>
    /// Each block runs only while its power-up is on and below its duration. Example: at 29.98 s a
    /// 0.03 s frame takes the timer to 30.01, so the indicator is drawn once more, then the
    /// power-up is switched off, its timer reset, one use counted, PowerupExhausted raised and the
    /// counts and buttons refreshed.
    /// </summary>
    private void UpdatePowerupStatus()
    {
        if (_isStickyWheelsActive && _timeSinceStickyWheelsActive < MAXIMUM_TIME_FOR_STICKY_WHEELS_ACTIVATION)
        {
            _timeSinceStickyWheelsActive += Time.deltaTime;
            ShowPowerupActivation(StickyWheelsActiveIndicator, _timeSinceStickyWheelsActive,
                                  MAXIMUM_TIME_FOR_STICKY_WHEELS_ACTIVATION);

            if (_timeSinceStickyWheelsActive >= MAXIMUM_TIME_FOR_STICKY_WHEELS_ACTIVATION)
            {
                _isStickyWheelsActive = false;
                _timeSinceStickyWheelsActive = 0f;
                StickyWheelsActiveIndicator.active = false;

                _noOfStickyWheelsUsed++;

                RaisePowerupExhaustedEvent(PowerupType.StickyWheels);
                UpdatePowerupButtonState();
            }
        }

        if (_isSpeedBoostActive && _timeSinceSpeedBoostActive < MAXIMUM_TIME_FOR_SPEED_BOOST_ACTIVATION)
        {
            _timeSinceSpeedBoostActive += Time.deltaTime;
            ShowPowerupActivation(SpeedBoostActiveIndicator, _timeSinceSpeedBoostActive,
                                  MAXIMUM_TIME_FOR_SPEED_BOOST_ACTIVATION);

            if (_timeSinceSpeedBoostActive >= MAXIMUM_TIME_FOR_SPEED_BOOST_ACTIVATION)
            {
                _isSpeedBoostActive = false;
                _timeSinceSpeedBoostActive = 0f;
                SpeedBoostActiveIndicator.active = false;

                _noOfSpeedBoostUsed++;

                RaisePowerupExhaustedEvent(PowerupType.SpeedBoost);
                UpdatePowerupButtonState();
            }
        }

        if (_isPointDoublerActive && _timeSincePointDoublerActive < MAXIMUM_TIME_FOR_POINT_DOUBLER_ACTIVATION)
        {
            _timeSincePointDoublerActive += Time.deltaTime;
            ShowPowerupActivation(PointDoublerActiveIndicator, _timeSincePointDoublerActive,
                                  MAXIMUM_TIME_FOR_POINT_DOUBLER_ACTIVATION);

            if (_timeSincePointDoublerActive >= MAXIMUM_TIME_FOR_POINT_DOUBLER_ACTIVATION)
            {
                _isPointDoublerActive = false;
                _timeSincePointDoublerActive = 0f;
                PointDoublerActiveIndicator.active = false;

                _noOfPointDoublerUsed++;

                RaisePowerupExhaustedEvent(PowerupType.PointDoubler);
                UpdatePowerupButtonState();
            }
        }

        if (_isSuperStrengthActive && _timeSinceSuperStrengthActive < MAXIMUM_TIME_FOR_SUPER_STRENGTH_ACTIVATION)
        {
            _timeSinceSuperStrengthActive += Time.deltaTime;
            ShowPowerupActivation(SuperStrengthActiveIndicator, _timeSinceSuperStrengthActive,
                                  MAXIMUM_TIME_FOR_SUPER_STRENGTH_ACTIVATION);

            if (_timeSinceSuperStrengthActive >= MAXIMUM_TIME_FOR_SUPER_STRENGTH_ACTIVATION)
            {
                _isSuperStrengthActive = false;
                _timeSinceSuperStrengthActive = 0f;
                SuperStrengthActiveIndicator.active = false;

                _noOfSuperStrengthUsed++;

                RaisePowerupExhaustedEvent(PowerupType.SuperStrength);
                UpdatePowerupButtonState();
            }
        }
    }

    /// <summary>
    /// Sets the indicator material's _Cutoff to the fraction of the duration elapsed, rising from 0
    /// toward 1; e.g. 15 s of 30 gives 0.5. The indicator needs a MeshRenderer component for the
    /// cast to succeed.
    /// </summary>
    private void ShowPowerupActivation(GameObject powerupIndicator, float timeElapsed, float maximumTime)
    {
        float currentValue = timeElapsed / maximumTime;
        var iconRenderer = powerupIndicator.GetComponent("MeshRenderer") as MeshRenderer;
        iconRenderer.material.SetFloat("_Cutoff", currentValue);
    }

    private void RaisePowerupExhaustedEvent(PowerupType powerup)
    {
        var eventArgs = new PowerupEventArgs {Powerup = powerup};

        OnPowerupExhausted(eventArgs);
    }

    /// <summary>
    /// Hides the warning and stops its audio, disables the pause and camera buttons and stops HUD
    /// updates, all before raising PauseButtonClicked.
    /// </summary>
    public void PauseButtonSelected()
    {
        HideWrongWay();
        SetActiveHUDGUI(false);

        OnPauseButtonClicked(new EventArgs());
    }

    /// <summary>
    /// The camera view is read after the event is raised, so any view change made by handlers
    /// decides the speedometer position; e.g. vehicle type 2 in first person uses
    /// FirstPersonSpeedometerPositions[1], and every other view uses a fixed position.
    /// </summary>
    public void CameraToggleSelected()
    {
        OnCameraToggleButtonClicked(new EventArgs());

        if (_gameState.Player.CurrentCameraView == CameraViewType.FirstPerson)
        {
            int selectedVehicle = (int)_gameState.Player.CurrentVehicle.VehicleType;
            Speedometer.transform.localPosition = FirstPersonSpeedometerPositions[selectedVehicle - 1];
        }
        else
        {
            Speedometer.transform.localPosition = new Vector3(0f, -84f, 0f);
        }
    }

    /// <summary>
    /// A press while the power-up is already running is ignored, so it neither restarts the timer
    /// nor raises a second event; the other three ButtonSelected methods follow the same pattern.
    /// The button itself is enabled or disabled only by UpdatePowerupButtonState.
    /// </summary>
    public void StickyWheelsButtonSelected()
    {
        if (!_isStickyWheelsActive)
        {
            _isStickyWheelsActive = true;
            StickyWheelsActiveIndicator.active = true;
            _timeSinceStickyWheelsActive = 0f;

            RaisePowerupActivatedEvent(PowerupType.StickyWheels);
        }
    }

    public void SpeedBoostButtonSelected()
    {
        if (!_isSpeedBoostActive)
        {
            _isSpeedBoostActive = true;
            SpeedBoostActiveIndicator.active = true;
            _timeSinceSpeedBoostActive = 0f;

            RaisePowerupActivatedEvent(PowerupType.SpeedBoost);
        }
    }

    public void PointDoublerButtonSelected()
    {
        if (!_isPointDoublerActive)
        {
            _isPointDoublerActive = true;
            PointDoublerActiveIndicator.active = true;
            _timeSincePointDoublerActive = 0f;

            RaisePowerupActivatedEvent(PowerupType.PointDoubler);
        }
    }

    public void SuperStrengthButtonSelected()
    {
        if (!_isSuperStrengthActive)
        {
            _isSuperStrengthActive = true;
            SuperStrengthActiveIndicator.active = true;
            _timeSinceSuperStrengthActive = 0f;

            RaisePowerupActivatedEvent(PowerupType.SuperStrength);
        }
    }

    private void RaisePowerupActivatedEvent(PowerupType powerup)
    {
        var eventArgs = new PowerupEventArgs {Powerup = powerup};

        OnPowerupActivated(eventArgs);
    }

    /// <summary>
    /// Switches only the pause and camera buttons, and also gates Update through _isActive.
    /// </summary>
    public void SetActiveHUDGUI(bool isActive)
    {
        PauseButton.controlIsEnabled = isActive;
        CameraButton.controlIsEnabled = isActive;

        _isActive = isActive;
    }

    /// <summary>
    /// Maps speed linearly onto a 230-degree sweep starting at 120 degrees; e.g. 50 gives 50 / 100
    /// * 230 = 115, so the needle sits at 5 degrees, and 100 gives -110.
    /// </summary>
    public void UpdateSpeed(float tractorSpeed)
    {
        float degrees = tractorSpeed/TRACTOR_MAX_SPEED*230f;
        degrees = 120f - degrees;

        NeedleObject.transform.rotation = Quaternion.Euler(0f, 0f, degrees);
    }

    public void UpdateCurrentLap(int currentLap)
    {
        LapText.Text = currentLap.ToString();
    }

    public void UpdateCurrentPosition(int currentPosition)
    {
        PositionText.Text = currentPosition.ToString();
    }

    public void UpdateTotalTime(float totalTime)
    {
        TotalTimeText.Text = GetFormattedTime(totalTime);
    }

    public void UpdateLapTimeElapsed(float lapTime)
    {
        LapTimeText.Text = GetFormattedTime(lapTime);
    }

    /// <summary>
    /// Truncates to whole seconds and formats as hours:minutes:seconds, two digits each; e.g.
    /// 3725.9 becomes 3725, so s = 5, m = 62, h = 1, m = 2 and the result is "01:02:05".
    /// </summary>
    private string GetFormattedTime(float timeInSeconds)
    {
        int currentTimeInSeconds = (int) timeInSeconds;

        int s = currentTimeInSeconds % 60;
        int m = (currentTimeInSeconds / 60);

        int h = m / 60;
        m = m % 60;

        return string.Format("{0:00}:{1:00}:{2:00}", h, m, s);
    }

    /// <summary>
    /// Index 0 of the coordinates is the player and index i + 1 feeds the i-th other marker, so the
    /// array must hold one more element than _otherTractorObjects. Markers get a fixed z of -1.5 on
    /// the map; track types outside the switch leave them where they are.
    /// </summary>
    public void UpdateRouteMap(Vector2[] vehicleMapCoordinates)
    {
        switch (_gameState.Track.TrackType)
        {
            case TrackType.FarmersField:
                MyTractorObject.transform.localPosition = new Vector3(vehicleMapCoordinates[0].x, vehicleMapCoordinates[0].y,
                                                                    -1.5f);

                for(int i = 0; i < _otherTractorObjects.Length; i++)
                {
                    _otherTractorObjects[i].transform.localPosition = new Vector3(vehicleMapCoordinates[i + 1].x,
                                                                                vehicleMapCoordinates[i + 1].y,
                                                                                -1.5f);
                }

                break;
            // Country-road coordinates are scaled by a fixed factor before the markers are placed
            // on the second map.
            case TrackType.CountryRoad:
                MyTractorObject.transform.localPosition = new Vector3(vehicleMapCoordinates[0].x* 0.25742576f,
                                                                    vehicleMapCoordinates[0].y* 0.25742576f,
                                                                    -1.5f);

                for (int i = 0; i < _otherTractorObjects.Length; i++)
                {
                    _otherTractorObjects[i].transform.localPosition = new Vector3(vehicleMapCoordinates[i + 1].x* 0.25742576f,
                                                                                vehicleMapCoordinates[i + 1].y* 0.25742576f,
                                                                                -1.5f);
                }
                break;
        }
    }

    /// <summary>
    /// For each power-up, remaining is the per-game cap minus uses, or the owned count when the cap
    /// is zero, then clamped to the owned count. E.g. cap 2, one use, owning 5 gives 1 and shows
    /// "1/5"; cap 2, no uses, owning 1 gives 1 and shows "1/1". A button is enabled only while
    /// remaining is above zero.
    /// </summary>
    public void UpdatePowerupButtonState()
    {
        int stickyWheelsPowerups = MAX_STICKY_WHEELS_PER_GAME;
        if (stickyWheelsPowerups == 0)
        {
            stickyWheelsPowerups = _gameState.Player.StickyWheelsPowerupCount;
        }
        else
        {
            stickyWheelsPowerups = MAX_STICKY_WHEELS_PER_GAME - _noOfStickyWheelsUsed;
        }

        int speedBoostPowerups = MAX_SPEED_BOOST_PER_GAME;
        if (speedBoostPowerups == 0)
        {
            speedBoostPowerups = _gameState.Player.SpeedBoostPowerupCount;
        }
        else
        {
            speedBoostPowerups = MAX_SPEED_BOOST_PER_GAME - _noOfSpeedBoostUsed;
        }

        int pointDoublerPowerups = MAX_POINT_DOUBLER_PER_GAME;
        if (pointDoublerPowerups == 0)
        {
            pointDoublerPowerups = _gameState.Player.PointDoublerPowerupCount;
        }
        else
        {
            pointDoublerPowerups = MAX_POINT_DOUBLER_PER_GAME - _noOfPointDoublerUsed;
        }

        int superStrengthPowerups = MAX_SUPER_STRENGTH_PER_GAME;
        if (superStrengthPowerups == 0)
        {
            superStrengthPowerups = _gameState.Player.SuperStrengthPowerupCount;
        }
        else
        {
            superStrengthPowerups = MAX_SUPER_STRENGTH_PER_GAME - _noOfSuperStrengthUsed;
        }

        stickyWheelsPowerups = (stickyWheelsPowerups > _gameState.Player.StickyWheelsPowerupCount)
                                   ? _gameState.Player.StickyWheelsPowerupCount
                                   : stickyWheelsPowerups;
        speedBoostPowerups = (speedBoostPowerups > _gameState.Player.SpeedBoostPowerupCount)
                                 ? _gameState.Player.SpeedBoostPowerupCount
                                 : speedBoostPowerups;
        pointDoublerPowerups = (pointDoublerPowerups > _gameState.Player.PointDoublerPowerupCount)
                                   ? _gameState.Player.PointDoublerPowerupCount
                                   : pointDoublerPowerups;
        superStrengthPowerups = (superStrengthPowerups > _gameState.Player.SuperStrengthPowerupCount)
                                    ? _gameState.Player.SuperStrengthPowerupCount
                                    : superStrengthPowerups;

        StickyWheelsCount.Text = stickyWheelsPowerups +"/"+ _gameState.Player.StickyWheelsPowerupCount;
        SpeedBoostCount.Text = speedBoostPowerups + "/" + _gameState.Player.SpeedBoostPowerupCount;
        PointDoublerCount.Text = pointDoublerPowerups + "/" + _gameState.Player.PointDoublerPowerupCount;
        SuperStrengthCount.Text = superStrengthPowerups + "/" + _gameState.Player.SuperStrengthPowerupCount;

        if(stickyWheelsPowerups > 0)
        {
            StickyWheelsButton.controlIsEnabled = true;
        }
        else
        {
            StickyWheelsButton.controlIsEnabled = false;
        }

        if (speedBoostPowerups > 0)
        {
            SpeedBoostButton.controlIsEnabled = true;
        }
        else
        {
            SpeedBoostButton.controlIsEnabled = false;
        }

        if (pointDoublerPowerups > 0)
        {
            PointDoublerButton.controlIsEnabled = true;
        }                        
        else
        {
            PointDoublerButton.controlIsEnabled = false;
        }

        if (superStrengthPowerups > 0)
        {
            SuperStrengthButton.controlIsEnabled = true;
        }  
        else
        {
            SuperStrengthButton.controlIsEnabled = false;
        }
    }
    
    /// <summary>
    /// Setting _isWrongWayActive keeps Update from restarting the warning and its audio on later
    /// refreshes.
    /// </summary>
    public void ShowWrongWay()
    {
        WrongWayIndicator.active = true;
        
        if (_audioController)
        {
            _audioController.PlaySFXAudioClip(AudioClipItem.WarningMusic, true);
        }

        _isWrongWayActive = true;
    }

    /// <summary>
    /// Also called on pause and from HideHUD whether or not a warning is showing, so SFX audio is
    /// stopped in those cases too.
    /// </summary>
    public void HideWrongWay()
    {
        _isWrongWayActive = false;
        WrongWayIndicator.active = false;

        if (_audioController)
        {
            _audioController.StopSFXAudio();
        }
    }

    /// <summary>
    /// Stops SFX audio when the HUD is destroyed, so a warning clip started by ShowWrongWay does
    /// not keep playing.
    /// </summary>
    void OnDestroy()
    {
        if (_audioController)
        {
            _audioController.StopSFXAudio();
        }
    }

    /// <summary>
    /// Picks the route map for the track and deactivates the other one, resets power-ups, creates
    /// markers on the first call, fills in the totals and places the speedometer, then enables
    /// updates. For a track type outside the switch, RouteMapLevel1 is used as the parent and
    /// neither map is deactivated.
    /// </summary>
    public void ShowHUD()
    {
        ActiveHUDGUI.SetActiveRecursively(true);
        WrongWayIndicator.active = false;

        GameObject routeMap = RouteMapLevel1;
        switch (_gameState.Track.TrackType)
        {
            case TrackType.FarmersField:
                routeMap = RouteMapLevel1;

                RouteMapLevel2.SetActiveRecursively(false);
                break;
            case TrackType.CountryRoad:
                routeMap = RouteMapLevel2;

                RouteMapLevel1.SetActiveRecursively(false);
                break;
        }

        SetupPowerups();

        // Markers are created only when none exist yet; later calls keep the existing markers and
        // their original parent.
        if (_otherTractorObjects == null)
        {
            // One marker per vehicle other than the player; e.g. 4 coordinates give 3 markers.
            _otherTractorObjects = new GameObject[_gameState.VehicleMapCoordinates.Length - 1];
            for (int i = 0; i < _gameState.VehicleMapCoordinates.Length - 1; i++)
            {
                _otherTractorObjects[i] = (GameObject)Instantiate(OtherTractorObjectPrefab);
                _otherTractorObjects[i].transform.parent = routeMap.transform;
            }
        }

        // The total number of positions is the number of vehicles with coordinates, the player
        // included.
        TotalPositionsText.Text = "/" + _gameState.VehicleMapCoordinates.Length;
        TotalLapsText.Text = "/" + _gameState.Track.LapCount;

        // Only the first-person view repositions the speedometer here; otherwise its current
        // position is kept.
        if (_gameState.Player.CurrentCameraView == CameraViewType.FirstPerson)
        {
            int selectedVehicle = (int)_gameState.Player.CurrentVehicle.VehicleType;
            Speedometer.transform.localPosition = FirstPersonSpeedometerPositions[selectedVehicle - 1];
        }

        _isActive = true;
    }

    /// <summary>
    /// Does the same as ShowHUD, except that the power-up panel is hidden and SetupPowerups is not
    /// called.
    /// </summary>
    public void ShowMultiplayerHUD()
    {
        ActiveHUDGUI.SetActiveRecursively(true);
        PowerUps.SetActiveRecursively(false);
        WrongWayIndicator.active = false;

        GameObject routeMap = RouteMapLevel1;
        switch (_gameState.Track.TrackType)
        {
            case TrackType.FarmersField:
                routeMap = RouteMapLevel1;

                RouteMapLevel2.SetActiveRecursively(false);
                break;
            case TrackType.CountryRoad:
                routeMap = RouteMapLevel2;

                RouteMapLevel1.SetActiveRecursively(false);
                break;
        }

        if (_otherTractorObjects == null)
        {
            _otherTractorObjects = new GameObject[_gameState.VehicleMapCoordinates.Length - 1];
            for (int i = 0; i < _gameState.VehicleMapCoordinates.Length - 1; i++)
            {
                _otherTractorObjects[i] = (GameObject)Instantiate(OtherTractorObjectPrefab);
                _otherTractorObjects[i].transform.parent = routeMap.transform;
            }
        }

        TotalPositionsText.Text = "/" + _gameState.VehicleMapCoordinates.Length;
        TotalLapsText.Text = "/" + _gameState.Track.LapCount;

        if (_gameState.Player.CurrentCameraView == CameraViewType.FirstPerson)
        {
            int selectedVehicle = (int)_gameState.Player.CurrentVehicle.VehicleType;
            Speedometer.transform.localPosition = FirstPersonSpeedometerPositions[selectedVehicle - 1];
        }

        _isActive = true;
    }

    /// <summary>
    /// Stops updates and the wrong-way warning before the GUI objects are deactivated.
    /// </summary>
    public void HideHUD()
    {
        _isActive = false;
        HideWrongWay();
        ActiveHUDGUI.SetActiveRecursively(false);
    }
}
