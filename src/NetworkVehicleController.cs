/*
 * Drives one race car, either as the local player's car or as a network copy of another player's
 * car. A local car only works while IsVehicleRunning is set: Update measures its speed and raises
 * VehicleStateUpdated, and GetVehicleParameters packs its pose and speed for sending. For a
 * network car, UpdateVehicleParameters stores a target pose and speed, and Update eases the car
 * toward that pose and spins the wheels. Checkpoint triggers and track-end collisions count laps
 * and raise CheckpointCollision. Pause makes Update do nothing, and Reset or StopVehicle clear the
 * running state.
 */
using System;
using UnityEngine;

public class NetworkVehicleController : MonoBehaviour
{
    public event EventHandler<EventArgs> VehicleStateUpdated;
    public event CheckpointCollisionDelegate CheckpointCollision;

    private Vector2 _positionInMapCoordinates;
    private Vector3 _checkpointOrientation;

    private GameObject _lastCheckPoint;

    private int _prevCheckPoint;
    private int _currentCheckpoint;
    private int _cpCounter;
    private int _currentLap;
    private int _currentPosition;
    private bool _isRaceCompleted;
    private bool _isVehicleRunning;
    private bool _isPaused;
    private bool _notifiedRestState;

    private float _lastTime;
    private float _currentSpeed;
    private float _lapTime;
    private float _totalLapTime;

    private Vector3 _lastVehiclePosition = Vector3.zero;
    private Vector3 _targetPosition = Vector3.zero;
    private Quaternion _targetRotation = Quaternion.identity;

    private string _playerName = string.Empty;

    /// <summary>
    /// Number of checkpoints in a lap. A lap ends when the counter reaches this value, and the wrap
    /// from this index back to 1 counts as a forward step.
    /// </summary>
    private int _checkPointsCount = 280;

    /// <summary>
    /// This one instance is reused by GetVehicleParameters, so every call overwrites and returns
    /// the same object.
    /// </summary>
    private MultiplayerVehicleMetadata _vehicleMetadata = new MultiplayerVehicleMetadata();

    public NameDisplayController NameDisplayController;

    public GameObject BodyGameObject;
    public GameObject WheelFL;
    public GameObject WheelFR;
    public GameObject WheelRL;
    public GameObject WheelRR;

    public string VehicleId;

    public bool IsNetworkControlled;

    public Vector2 PositionInMapCoordinates
    {
        get
        {
            return _positionInMapCoordinates;
        }
        set
        {
            _positionInMapCoordinates = value;
        }
    }

    public int CheckPointCounter
    {
        get
        {
            return _cpCounter;
        }
        set
        {
            _cpCounter = value;
        }
    }

    public GameObject LastCheckPoint
    {
        get
        {
            return _lastCheckPoint;
        }
    }

    public int CheckPointsCount
    {
        get
        {
            return _checkPointsCount;
        }
        set
        {
            _checkPointsCount = value;
        }
    }

    public int CurrentLap
    {
        get
        {
            return _currentLap;
        }
        set
        {
            _currentLap = value;
        }
    }

    public int CurrentPosition
    {
        get
        {
            return _currentPosition;
        }
        set
        {
            _currentPosition = value;
        }
    }

    public bool IsRaceCompleted
    {
        get
        {
            return _isRaceCompleted;
        }
        set
        {
            _isRaceCompleted = value;
        }
    }

    public float LapTime
    {
        get
        {
            return _lapTime;
        }
        set
        {
            _lapTime = value;
        }
    }

    public float TotalLapTime
    {
        get
        {
            return _totalLapTime;
        }
        set
        {
            _totalLapTime = value;
        }
    }

    public bool IsVehicleRunning
    {
        get
        {
            return _isVehicleRunning;
        }
        set
        {
            _isVehicleRunning = value;
        }
    }

    public bool IsPaused
    {
        get
        {
            return _isPaused;
        }
        set
        {
            _isPaused = value;
        }
    }

    public string PlayerName
    {
        get
        {
            return _playerName;
        }
        set
        {
            _playerName = value;
        }
    }

    private void Start()
    {
        _lapTime = 0.0f;
        _totalLapTime = 0.0f;
        // Gives the first speed measurement a starting time. Laps count from 1.
        _lastTime = Time.time;
        _currentSpeed = 0.0f;
        _currentLap = 1;
        _currentPosition = 0;
        _isRaceCompleted = false;
        _isVehicleRunning = false;
    }

    private void Update()
    {
        if(_isPaused)
        {
            return;
        }

        if (IsNetworkControlled)
        {
            // Scales world x/z by 26/2/169 (that is, 13/169). For example, world (169, y, 338)
            // maps to (13, 26).
            _positionInMapCoordinates = (new Vector2(transform.position.x, transform.position.z)) * 26.0f / 2.0f / 169.0f;

            // The lerp factor is deltaTime times speed, so at speed 0 the car does not move;
            // UpdateVehicleParameters snaps the pose in that case. A factor above 1 is clamped by
            // Lerp, so the car reaches the target.
            transform.position = Vector3.Lerp(transform.position, _targetPosition, Time.deltaTime * _currentSpeed);
            transform.rotation = Quaternion.Lerp(transform.rotation, _targetRotation, Time.deltaTime * _currentSpeed);

            // Degrees per frame about each wheel's local x axis. At speed 10, each wheel turns 7
            // degrees every frame.
            float wheelRotation = _currentSpeed * 0.7f;

            WheelFL.transform.Rotate(wheelRotation, 0, 0);
            WheelFR.transform.Rotate(wheelRotation, 0, 0);
            WheelRL.transform.Rotate(wheelRotation, 0, 0);
            WheelRR.transform.Rotate(wheelRotation, 0, 0);
        }
        else if (_isVehicleRunning)
        {
            _positionInMapCoordinates = (new Vector2(transform.position.x, transform.position.z)) * 26.0f / 2.0f / 169.0f;

            // Distance and time are both measured from the last report, so the speed is an average
            // over the whole interval since the last event.
            float distance = Vector3.Distance(transform.position, _lastVehiclePosition);
            float timeSpan = Time.time - _lastTime;
            _currentSpeed = timeSpan > 0.0f ? distance / timeSpan : 0.0f;
            // Rounds the speed to one decimal through text. For example, 3.46 becomes 3.5, and
            // 0.04 becomes 0, which lets the rest branch below fire.
            _currentSpeed = float.Parse(_currentSpeed.ToString("0.0"));

            // Movement over 0.1 units since the last report sends a report and sets a new
            // baseline. It also re-arms the one-time rest report.
            if (distance > 0.1)
            {
                _notifiedRestState = false;
                _lastVehiclePosition = transform.position;
                _lastTime = Time.time;

                OnVehicleStateUpdated(EventArgs.Empty);
            }
            else if (_currentSpeed == 0.0f && !_notifiedRestState)
            {
                // The flag limits a stopped car to one rest report until it moves again.
                _notifiedRestState = true;
                _lastVehiclePosition = transform.position;
                _lastTime = Time.time;

                OnVehicleStateUpdated(EventArgs.Empty);
            }

            // Lap time grows only while the car runs and is not paused.
            _lapTime += Time.deltaTime;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (_isVehicleRunning)
        {
            if (other.tag == "CP")
            {
                // Assumes every object tagged CP carries a Checkpoint component.
                Checkpoint component = (Checkpoint)other.gameObject.GetComponent(typeof (Checkpoint));
                _checkpointOrientation = other.gameObject.transform.forward;
                _lastCheckPoint = other.gameObject;

                _prevCheckPoint = _currentCheckpoint;
                _currentCheckpoint = component.CheckPointIndex;

                // Entering the same checkpoint again leaves the counter unchanged.
                if (_prevCheckPoint != _currentCheckpoint)
                {
                    // A step of exactly one forward counts up, including the wrap from the last
                    // checkpoint to 1 (for example, 280 to 1). One back counts down, including 1
                    // to the last. Any jump larger than one changes nothing.
                    if (_currentCheckpoint == _prevCheckPoint + 1 || _currentCheckpoint == 1 & _prevCheckPoint == _checkPointsCount)
                    {
                        _cpCounter++;
                    }
                    else if (_currentCheckpoint == _prevCheckPoint - 1 || _currentCheckpoint == _checkPointsCount & _prevCheckPoint == 1)
                    {
                        _cpCounter--;
                    }
                }

                // When all check points have been passed, start a new lap
                if (_cpCounter >= _checkPointsCount)
                {
                    _currentLap++;
                    _cpCounter = 0;
                    _lapTime = 0.0f;
                }

                // Raised on every checkpoint entry, even when the counter did not change.
                CheckpointCollisioneventArgs eventArgs = new CheckpointCollisioneventArgs();
                eventArgs.CheckpointNumber = component.CheckPointIndex;

                OnCheckpointCollision(eventArgs);
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // The new lap is counted only when a CheckpointCollision subscriber exists. It skips the
        // checkpoint counter and reports the checkpoint number as the checkpoint count.
        if (CheckpointCollision != null && collision.gameObject.tag == "TRACKEND" && _isVehicleRunning)
        {
            _currentLap++;
            _cpCounter = 0;
            _lapTime = 0.0f;

            CheckpointCollisioneventArgs eventArgs = new CheckpointCollisioneventArgs();
            eventArgs.CheckpointNumber = _checkPointsCount;

            OnCheckpointCollision(eventArgs);
        }
    }

    protected void OnCheckpointCollision(CheckpointCollisioneventArgs eventArgs)
    {
        if (CheckpointCollision != null)
        {
            CheckpointCollision.Invoke(this, eventArgs);
        }
    }

    protected void OnVehicleStateUpdated(EventArgs args)
    {
        if (this.VehicleStateUpdated != null)
        {
            this.VehicleStateUpdated(this, args);
        }
    }

    /// <summary>
    /// Receives another player's state; Update then moves toward it gradually. A stopped car gives
    /// Update a zero lerp factor, so its final state is taken at once.
    /// </summary>
    public void UpdateVehicleParameters(MultiplayerVehicleMetadata vehicleParams)
    {
        _targetPosition = vehicleParams.Position;
        _targetRotation = vehicleParams.Rotation;
        _currentSpeed = vehicleParams.Speed;
        if (_currentSpeed == 0.0f)
        {
            transform.position = _targetPosition;
            transform.rotation = _targetRotation;
        }
    }

    /// <summary>
    /// Snapshot of this car's state for sending. The speed is the rounded value that Update
    /// measured.
    /// </summary>
    public MultiplayerVehicleMetadata GetVehicleParameters()
    {
        _vehicleMetadata.VehicleId = VehicleId;
        _vehicleMetadata.Position = transform.position;
        _vehicleMetadata.Rotation = transform.rotation;
        _vehicleMetadata.Speed = _currentSpeed;

        return _vehicleMetadata;
    }

    public void Pause()
    {
        _isPaused = true;
    }

    public void Resume()
    {
        _isPaused = false;
    }

    /// <summary>
    /// Restores the values Start sets and also clears checkpoint tracking and pause. It leaves the
    /// last reported position and the rest flag as they are.
    /// </summary>
    public void Reset()
    {
        _cpCounter = 0;
        _lapTime = 0.0f;
        _totalLapTime = 0.0f;
        _currentSpeed = 0.0f;
        _prevCheckPoint = 0;
        _currentCheckpoint = 0;
        _currentPosition = 0;
        _currentLap = 1;
        _lastTime = Time.time;
        _isRaceCompleted = false;
        _isVehicleRunning = false;
        _isPaused = false;
    }

    /// <summary>
    /// Clears pause but stops running, so a local car stops updating. A network car sits still
    /// until its next UpdateVehicleParameters, because its lerp factor is now zero.
    /// </summary>
    public void StopVehicle()
    {
        _isPaused = false;
        _currentSpeed = 0.0f;
        _isVehicleRunning = false;
    }

}
