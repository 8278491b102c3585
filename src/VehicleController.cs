using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VehicleController : MonoBehaviour {

	private const float WRONG_WAY_ANGLE = 90.0f;
	private const float SPEED_BOOST_FACTOR = 0.3f;
	
	// Pawn's rigidbody component
	private Rigidbody _vehicleRigidbody;
	
	// variables
	public GameObject BodyGameObject;
	public GameObject WheelsGameObject;
	public GameObject DashboardGameObject;
	public GameObject SteeringGameObject;
	public GameObject SuperStrengthGameObject;
	public MeshRenderer BrakeLight;
	public GameObject WaterSplashPrefab;
	private VehicleData _vehicle = null;
	private ControlMode _controlMode = ControlMode.PlayerControl;
	private float _currentSpeedMilesPerHour;
	private int _currentLap;
	private int _currentPosition = 0;
	private Vector2 _positionInMapCoordinates;
	private bool _isBraking = false;
	private SteerData _steerData = null;
	private int _prevCheckPoint = 0;
	private int _currentCheckpoint = 0;
	private int _checkPointsCount = 280;
	private int _cpCounter = 0;
	private CameraViewType _currentCameraView = CameraViewType.ThirdPerson;
	private DustTrailController _dustTrailController = null;
	private float _angle;
	private Material _brakeLightMaterial;
	private GameObject _lastCheckPoint = null;
	private bool _isRunning = false;
	private bool _isAutoAccelerationOn = false;
	private bool _isStopping = false;	
	private bool _isWaterSplashActive = false;
	private bool _resetOnCollision = false;
    private CarDynamics _carDynamics = null;
    private Drivetrain _driveTrain = null;
	private CarController _carController = null;
	private AIDriverController _aiDriverController = null;
	private AIDriverMotor _aiDriverMotor = null;
	private AIRespawnController _aiRespawnController = null;
	private AIMotorMapping _aiMotorMapping = null;
	private bool _isWrongWay = false;
	private float _wrongWayTimer = 0;
	private Vector3 _vehicleDirection;
	private Vector3 _checkpointOrientation;
	private bool _isVfxOn = false;
	
	public float LapTime = 0;
	public float TotalTime = 0;
	public GameObject SkidmarksPrefab = null;
	public VehicleType VehicleType;
	public int testCounter = 0;
	private bool _isRaceCompleted = false;
	private bool _isRespawning = false;
	
	public event PenaltyCollisionDelegate PenaltyCollision;
	public event PowerupCollisionDelegate PowerupCollision;
	public event CheckpointCollisionDelegate CheckpointCollision;
	
	public bool IsRaceCompleted {
		get { return _isRaceCompleted; }
		set { _isRaceCompleted = value; }
	}
	
	public int CheckPointCounter
	{
		get { return _cpCounter; }
		set { _cpCounter = value; }
	}
	
    public VehicleData Vehicle
    {
        get { return _vehicle; }
        set { _vehicle = value; }
    }

    public ControlMode ControlMode
    {
        get { return _controlMode; }
        set { _controlMode = value; }
    }

    public float CurrentSpeedMilesPerHour
    {
        get { return _currentSpeedMilesPerHour; }
        set { _currentSpeedMilesPerHour = value; }
    }
	
    public int CurrentLap
    {
        get { return _currentLap; }
        set { _currentLap = value; }
    }

    public int CurrentPosition
    {
        get { return _currentPosition; }
        set { _currentPosition = value; }
    }

    public Vector2 PositionInMapCoordinates
    {
        get { return _positionInMapCoordinates; }
        set { _positionInMapCoordinates = value; }
    }
	
    public bool IsBraking
    {
        get { return _isBraking; }
        set { _isBraking = value; }
    }

    public bool IsWrongWay
    {
        get { return _isWrongWay; }
    }
	
    public bool IsWaterSplashActive
    {
        get { return _isWaterSplashActive; }
    }
	
    public GameObject LastCheckPoint
    {
        get { return _lastCheckPoint; }
    }
	
	public SteerData SteerData {
		get { return _steerData; }
		set { _steerData = value; }
	}
	
	public bool IsAutoAccelerationOn {
		get { return _isAutoAccelerationOn; }
		set { _isAutoAccelerationOn = value; }
	}
	
	public bool ResetOnCollision {
		get { return _resetOnCollision; }
		set { _resetOnCollision = value; }
	}

	public int CheckPointsCount {
		get { return _checkPointsCount; }
		set { _checkPointsCount = value; }
	}
	
	public bool IsRespawning {
		get { return _isRespawning; }
	}
	
	void OnPenaltyCollision(PenaltyCollisionEventArgs eventArgs) {
		if(PenaltyCollision != null) {  
			PenaltyCollision(this, eventArgs);  
		}  
	}

	void OnPowerupCollision(PowerupCollisionEventArgs eventArgs) {
		if(PowerupCollision != null) {  
			PowerupCollision(this, eventArgs);  
		}  
	}
	
	void OnCheckpointCollision(CheckpointCollisioneventArgs eventArgs) {
		if(CheckpointCollision != null) {  
			CheckpointCollision(this, eventArgs);  
		}  
	}
	
	void Start(){
		// Get a ref to our pawn's rigidbody and store it in our _vehicleRigidbody variable so we can affect it later
		_vehicleRigidbody = rigidbody;
		
		// assume no control
		rigidbody.isKinematic = true;
		
		_steerData = new SteerData();		
		
		TotalTime = 0;
		LapTime = 0;
		_currentLap = 1;
		
		if (BrakeLight != null)
		{
			_brakeLightMaterial = BrakeLight.sharedMaterial;
		}
	}
	
	public void ApplySpeedBoost (bool isSpeedBoost)
	{
		if (isSpeedBoost == true)
		{
			float speedBoostVelocity = 0;
			
			switch (VehicleType) 
			{
				case VehicleType.Combine:
					speedBoostVelocity = 34;
					break;
				case VehicleType.ATV:
					speedBoostVelocity = 26;
					break;
				case VehicleType.LargeTractor:
					speedBoostVelocity = 32;
					break;
				case VehicleType.GardenTractor:
					speedBoostVelocity = 26;
					break;
				case VehicleType.MediumTractor:
					speedBoostVelocity = 30;
					break;
				case VehicleType.SkidSteer:
					speedBoostVelocity = 28;
					break;
				case VehicleType.UTV:
					speedBoostVelocity = 26;
					break;
				case VehicleType.Dozer:
					speedBoostVelocity = 30;
					break;
				case VehicleType.Sprayer:
					speedBoostVelocity = 32;
					break;
			}
			
			if (_vehicleRigidbody != null && _steerData.Brake == 0)
			{
				Vector3 currentSpeed = _vehicleRigidbody.velocity;
				Vector3 deltaSpeed = currentSpeed + (currentSpeed * Time.deltaTime * SPEED_BOOST_FACTOR);
				
				if (_vehicleRigidbody.velocity.magnitude < speedBoostVelocity)
				{
					_vehicleRigidbody.velocity = deltaSpeed;
				}
			}

		}
	}
	
	// Update
	void Update ()
	{
		if(_isRunning) {
			
			/*-------------------------VEHICLE DIRECTION-------------------------*/
			_vehicleDirection = transform.forward;
			
			/*-------------------------POSITION-------------------------*/
			_positionInMapCoordinates = new Vector2 (transform.position.x, transform.position.z) * 0.07692308f;
			
			if (_controlMode == ControlMode.PlayerControl)
			{
				CurrentSpeedMilesPerHour =_driveTrain.velo * 2.237f;
				
				_wrongWayTimer = 0;
				
				_angle = Vector3.Angle(_checkpointOrientation, _vehicleDirection);
				if (_angle > WRONG_WAY_ANGLE)
				{
					_wrongWayTimer = _wrongWayTimer + Time.deltaTime;
					_isWrongWay = true;
				} 
				else 
				{
					_isWrongWay = false;
				}
			}
			
			/*-------------------------STEERING-------------------------*/
			if (_controlMode == ControlMode.AIControl)
			{
				_steerData.Steer = _aiDriverMotor.flWheelCollider.steerAngle;
				_steerData.Brake = _aiDriverMotor.aiBrakePedal;
				_steerData.Throttle = _aiDriverMotor.aiSpeedPedal;
			} 
			else if (_controlMode == ControlMode.PlayerControl)
			{
				_steerData.Steer = _carController.CurrentSteering;
				_steerData.Throttle = _carController.CurrentThrottle;
				_steerData.Brake = _carController.CurrentBrake;
				
				if (SteeringGameObject != null && SteeringGameObject.active == true)
				{
					if (VehicleType == VehicleType.SkidSteer)
					{
						Transform leftGear = SteeringGameObject.transform.FindChild("LeftGear");
						Transform rightGear = SteeringGameObject.transform.FindChild("RightGear");
					
						float forwardReverseFactor = 1.0f;
						if (_driveTrain.gear == 0) //reverse
						{
							forwardReverseFactor = -1.0f;
						}
						
						float degreesToSteer = 0;
						float degreesToSteerLeft = leftGear.localRotation.eulerAngles.z;
						float degreesToSteerRight = rightGear.localRotation.eulerAngles.z;
						
						
						if (_steerData.Steer < 0)
						{
							degreesToSteer = 0 - degreesToSteerLeft;       
							leftGear.Rotate(Vector3.forward, degreesToSteer);
							degreesToSteer = ((forwardReverseFactor * 10.0f) - degreesToSteerRight);
							rightGear.Rotate(Vector3.forward, degreesToSteer);
						} 
						else if (_steerData.Steer > 0)
						{
							degreesToSteer = (forwardReverseFactor * 10.0f) - degreesToSteerLeft;       
							leftGear.Rotate(Vector3.forward, degreesToSteer);
							degreesToSteer = 0 - degreesToSteerRight;
							rightGear.Rotate(Vector3.forward, degreesToSteer);
						} 
						else 
						{
							degreesToSteer = (forwardReverseFactor * 10.0f) - degreesToSteerLeft;      
							leftGear.Rotate(Vector3.forward, degreesToSteer);
							degreesToSteer = (forwardReverseFactor * 10.0f) - degreesToSteerRight;
							rightGear.Rotate(Vector3.forward, degreesToSteer);
						} 
					}
					else
					{
						float degreeToSteer = 0;
						float turnConstant = 0;
						float wheelAngle = SteeringGameObject.transform.localRotation.eulerAngles.y;
						switch (VehicleType)
						{
							case VehicleType.ATV:
								turnConstant = 15;          
								degreeToSteer = _steerData.Steer * turnConstant - wheelAngle;
							break;
							default:
								turnConstant = 45;
								degreeToSteer = _steerData.Steer * turnConstant - wheelAngle;
								break;
						}
						SteeringGameObject.transform.Rotate(Vector3.up, degreeToSteer);
						
					}
				}
			}
			
			TotalTime = TotalTime + Time.deltaTime;
			LapTime = LapTime + Time.deltaTime;
		}
		
		if(_isStopping) {
			
			if (_controlMode == ControlMode.PlayerControl)
			{
				if (_driveTrain.velo < 1.0f)
				{
					_isStopping = false;
					StopVehicle();
				}
				else 
				{
					_carController.CurrentBrake = 1;
				}
			} else
			{
				if (_aiDriverMotor.CurrentSpeed < 1)
				{
					_isStopping = false;
					StopVehicle();
				}
			}
		}
		
	}
	
	void FixedUpdate () {
        if (_brakeLightMaterial != null)
        {
            _brakeLightMaterial.SetFloat("_Intensity", _steerData.Brake * 3);
        }
	}
	
	public void SetupVehicleParameters (TrackType track) {
		/* 
		 * Each vehicle belongs to two categories
		 * 
		 * Driver ship = AIControl or PlayerControl
		 * Physical property = drive ratio,steer ratio, acceleration etc.,
		 * 
		 * References are always based on driver ship but the player needs drive and steering parameters
		 * AI will manage its parameters on its own.
		 * 
		 * Player has different motor generation mechanism so need all those parameters
		 * Opponent always goes in its path so we dont have to setup his drive train parameters
		 * Players vehicle acceleration is set basedon the power requirement vs power generation calcluation
  		*/
		if (_controlMode == ControlMode.AIControl)
		{
			// Get references to controller components
			_aiDriverController = (AIDriverController)GetComponent(typeof(AIDriverController));
			_aiDriverMotor = (AIDriverMotor)GetComponent(typeof(AIDriverMotor));
			_aiMotorMapping = (AIMotorMapping)GetComponent(typeof(AIMotorMapping));
			_aiRespawnController = (AIRespawnController)GetComponent(typeof(AIRespawnController));
			
			SetAIVehiclePropertiesForTrack(track);
			
			//call all the scripts and setup the parameters byt calling some private functions of setupinitialparameteres
			_aiDriverMotor.SetupInitialParameters();
			_aiMotorMapping.SetupInitialParameters();
			_aiDriverController.SetupInitialParameters();
			_aiRespawnController.SetupInitialParameters();
			_aiRespawnController.Vehicle = this;
		} 
		else if (_controlMode == ControlMode.PlayerControl) 
		{
			// Get references to controller components
			_carDynamics = (CarDynamics)GetComponent(typeof(CarDynamics));
			_driveTrain = (Drivetrain)GetComponent(typeof(Drivetrain));
			
			SetPlayerVehiclePropertiesForTrack(track);
			
			_driveTrain.SetupInitialParameters();
			
			//call the scripts which gives/calualtes the motor generation graph
			_carDynamics.SetupInitialParameters();
			
			//call the setup parameters and indirectly scripts to guide torque and speed delivery
			switch (_carDynamics.controller)
			{
				case CarDynamics.Controller.Mobile:
					_carController = (CarController)GetComponent(typeof(MobileCarController));
					break;
	            case CarDynamics.Controller.Mouse:
                	_carController = (CarController)GetComponent(typeof(MouseCarController));
                	break;
            	default : 
					_carController = (CarController)GetComponent(typeof(AxisCarController));
					break;
			}
			_carController.SetupInitialParameters();
			
			_carController.IsAutoAccelerationOn = _isAutoAccelerationOn;
			_carController.RespawnVehicle += new RespawnVehicleDelegate(RespawnVehicle);
			
			_carDynamics.arcadeMode = false;
			_carDynamics.beckman = false;
			_carController.steerAssistance = true;
		}
		_isRespawning = false;
	}
	
	void SetPlayerVehiclePropertiesForTrack (TrackType track)
	{
		switch (track)
		{
		case TrackType.FarmersField:
			
			switch (VehicleType)
			{
				case VehicleType.Combine:
					_driveTrain.finalDriveRatio = 5;
					_driveTrain.maxPower = 800;
					_driveTrain.maxPowerRPM = 9000;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 10000;
					_driveTrain.engageRPM = 1200;
					_driveTrain.disengageRPM = 1000;
					_driveTrain.shiftDownRPM = 3000;
					break; 
				case VehicleType.ATV:
					_driveTrain.finalDriveRatio = 2;
					_driveTrain.maxPower = 120;
					_driveTrain.maxPowerRPM = 3500;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 4000;
					_driveTrain.engageRPM = 900;
					_driveTrain.disengageRPM = 800;
					_driveTrain.shiftDownRPM = 1000;
					break; 
				case VehicleType.LargeTractor:
					_driveTrain.finalDriveRatio = 10;
					_driveTrain.maxPower = 600;
					_driveTrain.maxPowerRPM = 8000;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 9000;
					_driveTrain.engageRPM = 1200;
					_driveTrain.disengageRPM = 1200;
					_driveTrain.shiftDownRPM = 3000;
					break; 
				case VehicleType.GardenTractor:
					_driveTrain.finalDriveRatio = 2;
					_driveTrain.maxPower = 80;
					_driveTrain.maxPowerRPM = 2500;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 3000;
					_driveTrain.engageRPM = 900;
					_driveTrain.disengageRPM = 800;
					_driveTrain.shiftDownRPM = 1000;
					break; 
				case VehicleType.MediumTractor:
					_driveTrain.finalDriveRatio = 7;
					_driveTrain.maxPower = 350;
					_driveTrain.maxPowerRPM = 7000;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 8000;
					_driveTrain.engageRPM = 900;
					_driveTrain.disengageRPM = 800;
					_driveTrain.shiftDownRPM = 2000;
					break; 
				case VehicleType.SkidSteer:
					_driveTrain.finalDriveRatio = 7;
					_driveTrain.maxPower = 200;
					_driveTrain.maxPowerRPM = 5500;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 6000;
					_driveTrain.engageRPM = 900;
					_driveTrain.disengageRPM = 800;
					_driveTrain.shiftDownRPM = 1500;
					break; 
				case VehicleType.UTV:
					_driveTrain.finalDriveRatio = 2;
					_driveTrain.maxPower = 200;
					_driveTrain.maxPowerRPM = 4500;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 5000;
					_driveTrain.engageRPM = 900;
					_driveTrain.disengageRPM = 800;
					_driveTrain.shiftDownRPM = 1000;
					break; 
				case VehicleType.Dozer:
					_driveTrain.finalDriveRatio = 7;
					_driveTrain.maxPower = 350;
					_driveTrain.maxPowerRPM = 8000;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 9000;
					_driveTrain.engageRPM = 1500;
					_driveTrain.disengageRPM = 1500;
					_driveTrain.shiftDownRPM = 2500;
					break; 
				case VehicleType.Sprayer:
					_driveTrain.finalDriveRatio = 10;
					_driveTrain.maxPower = 500;
					_driveTrain.maxPowerRPM = 9000;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 10000;
					_driveTrain.engageRPM = 1500;
					_driveTrain.disengageRPM = 1500;
					_driveTrain.shiftDownRPM = 3000;
					break; 
			}
			
			break;
		case TrackType.CountryRoad:
			
			switch (VehicleType)
			{
				case VehicleType.Combine:
					_driveTrain.finalDriveRatio = 5;
					_driveTrain.maxPower = 800;
					_driveTrain.maxPowerRPM = 14000;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 14500;
					_driveTrain.engageRPM = 2500;
					_driveTrain.disengageRPM = 2000;
					_driveTrain.shiftDownRPM = 3000;
					break; 
				case VehicleType.ATV:
					_driveTrain.finalDriveRatio = 2;
					_driveTrain.maxPower = 120;
					_driveTrain.maxPowerRPM = 3500;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 4000;
					_driveTrain.engageRPM = 900;
					_driveTrain.disengageRPM = 800;
					_driveTrain.shiftDownRPM = 1000;
					break; 
				case VehicleType.LargeTractor:
					_driveTrain.finalDriveRatio = 5;
					_driveTrain.maxPower = 700;
					_driveTrain.maxPowerRPM = 9000;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 9500;
					_driveTrain.engageRPM = 2000;
					_driveTrain.disengageRPM = 1500;
					_driveTrain.shiftDownRPM = 3000;
					break; 
				case VehicleType.GardenTractor:
					_driveTrain.finalDriveRatio = 2;
					_driveTrain.maxPower = 80;
					_driveTrain.maxPowerRPM = 2500;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 3000;
					_driveTrain.engageRPM = 900;
					_driveTrain.disengageRPM = 800;
					_driveTrain.shiftDownRPM = 1000;
					break; 
				case VehicleType.MediumTractor:
					_driveTrain.finalDriveRatio = 7;
					_driveTrain.maxPower = 350;
					_driveTrain.maxPowerRPM = 6000;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 6500;
					_driveTrain.engageRPM = 1000;
					_driveTrain.disengageRPM = 900;
					_driveTrain.shiftDownRPM = 2000;
					break; 
				case VehicleType.SkidSteer:
					_driveTrain.finalDriveRatio = 7;
					_driveTrain.maxPower = 200;
					_driveTrain.maxPowerRPM = 5000;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 5500;
					_driveTrain.engageRPM = 900;
					_driveTrain.disengageRPM = 800;
					_driveTrain.shiftDownRPM = 1500;
					break; 
				case VehicleType.UTV:
					_driveTrain.finalDriveRatio = 2;
					_driveTrain.maxPower = 200;
					_driveTrain.maxPowerRPM = 4000;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 4500;
					_driveTrain.engageRPM = 900;
					_driveTrain.disengageRPM = 800;
					_driveTrain.shiftDownRPM = 1000;
					break; 
				case VehicleType.Dozer:
					_driveTrain.finalDriveRatio = 5;
					_driveTrain.maxPower = 300;
					_driveTrain.maxPowerRPM = 6000;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 6500;
					_driveTrain.engageRPM = 1000;
					_driveTrain.disengageRPM = 900;
					_driveTrain.shiftDownRPM = 2500;
					break; 
				case VehicleType.Sprayer:
					_driveTrain.finalDriveRatio = 8;
					_driveTrain.maxPower = 500;
					_driveTrain.maxPowerRPM = 8000;
					_driveTrain.minRPM = 500;
					_driveTrain.maxRPM = 8500;
					_driveTrain.engageRPM = 2000;
					_driveTrain.disengageRPM = 1500;
					_driveTrain.shiftDownRPM = 3000;
					break; 
			}
			
			break;
		}
	}
	
	void SetAIVehiclePropertiesForTrack (TrackType track)
	{
		switch (track)
		{
		case TrackType.FarmersField:
			
			switch (VehicleType)
			{
				case VehicleType.Combine:
					_aiDriverController.steeringSpeed = 20;
					_aiDriverController.WayPointSpeedFactor = 15;
					break; 
				case VehicleType.ATV:
					_aiDriverController.steeringSpeed = 10;
					_aiDriverController.WayPointSpeedFactor = 10;
					break; 
				case VehicleType.LargeTractor:
					_aiDriverController.steeringSpeed = 20;
					_aiDriverController.WayPointSpeedFactor = 14;
					break; 
				case VehicleType.GardenTractor:
					_aiDriverController.steeringSpeed = 10;
					_aiDriverController.WayPointSpeedFactor = 9;
					break; 
				case VehicleType.MediumTractor:
					_aiDriverController.steeringSpeed = 15;
					_aiDriverController.WayPointSpeedFactor = 12.5f;
					break; 
				case VehicleType.SkidSteer:
					_aiDriverController.steeringSpeed = 10;
					_aiDriverController.WayPointSpeedFactor = 12;
					break; 
				case VehicleType.UTV:
					_aiDriverController.steeringSpeed = 10;
					_aiDriverController.WayPointSpeedFactor = 11;
					break; 
				case VehicleType.Dozer:
					_aiDriverController.steeringSpeed = 15;
					_aiDriverController.WayPointSpeedFactor = 13;
					break; 
				case VehicleType.Sprayer:
					_aiDriverController.steeringSpeed = 30;
					_aiDriverController.WayPointSpeedFactor = 13.5f;
					break; 
			}
			
			break;
		case TrackType.CountryRoad:
			
			switch (VehicleType)
			{
				case VehicleType.Combine:
					_aiDriverController.steeringSpeed = 50;
					_aiDriverController.WayPointSpeedFactor = 30;
					break; 
				case VehicleType.ATV:
					_aiDriverController.steeringSpeed = 50;
					_aiDriverController.WayPointSpeedFactor = 23;
					break; 
				case VehicleType.LargeTractor:
					_aiDriverController.steeringSpeed = 50;
					_aiDriverController.WayPointSpeedFactor = 29;
					break; 
				case VehicleType.GardenTractor:
					_aiDriverController.steeringSpeed = 50;
					_aiDriverController.WayPointSpeedFactor = 22;
					break; 
				case VehicleType.MediumTractor:
					_aiDriverController.steeringSpeed = 50;
					_aiDriverController.WayPointSpeedFactor = 26;
					break; 
				case VehicleType.SkidSteer:
					_aiDriverController.steeringSpeed = 50;
					_aiDriverController.WayPointSpeedFactor = 25;
					break; 
				case VehicleType.UTV:
					_aiDriverController.steeringSpeed = 50;
					_aiDriverController.WayPointSpeedFactor = 24;
					break; 
				case VehicleType.Dozer:
					_aiDriverController.steeringSpeed = 50;
					_aiDriverController.WayPointSpeedFactor = 27;
					break; 
				case VehicleType.Sprayer:
					_aiDriverController.steeringSpeed = 50;
					_aiDriverController.WayPointSpeedFactor = 28;
					break; 
			}
			
			break;
		}
	}

	public void StartVehicle () {
		# region Vehicle State
		/*---------------------- Vehicle State Management ----------------------*/
		if (_controlMode == ControlMode.AIControl) {
			// Make sure we can take input and process AI and Motor calls.
			_aiDriverController.IsActive = true;
			_aiDriverController.CanTakeInput = true;
			_aiDriverMotor.IsActive = true;
			_aiMotorMapping.IsActive = true;
			_aiRespawnController.IsActive = true;
		}
		else if (_controlMode == ControlMode.PlayerControl) {
			// Make sure we can use the cardynamics (works all the time, but wheels turn)
			// Can take input from the car controllers and process torque generation on drive trains
			_carDynamics.IsActive = true;
			_driveTrain.IsActive = true;
			_carController.IsActive = true;
			_carController.CanTakeInput = true;
			_carController.IsAutoAccelerationOn = _isAutoAccelerationOn;
		}
		# endregion
		rigidbody.isKinematic = false;
		_isRunning = true;
	}
	
	public void StopVehicle () {

		rigidbody.isKinematic = true;
		_isRunning = false;
		_isStopping = false;
		
		# region Vehicle State
		/*---------------------- Vehicle State Management ----------------------*/
		if (_controlMode == ControlMode.AIControl) {
			// Make sure we cant take input and process AI and Motor calls.
			_aiDriverController.IsActive = false;
			_aiDriverController.CanTakeInput = false;
			_aiDriverMotor.IsActive = false;
			_aiMotorMapping.IsActive = false;
			_aiRespawnController.IsActive = false;
		}
		else if (_controlMode == ControlMode.PlayerControl) {
			// Make sure we cant use the cardynamics (works all the time, but wheels turn)
			// Cant take input from the car controllers and process torque generation on drive trains
			_carDynamics.IsActive = false;
			_driveTrain.IsActive = false;
			_carController.IsActive = false;
			_carController.CanTakeInput = false;
		}
		# endregion
	}
	
	public void StopEngine() {
		
		# region Vehicle State
		/*---------------------- Vehicle State Management ----------------------*/
		if (_controlMode == ControlMode.PlayerControl) {
			// Make sure we dont process the vehicle
			_carController.CanTakeInput = false;
		}
		else {
			// Make sure we dont enable Respawn mechanism and we dont process the vehicle
			_aiRespawnController.IsActive = false;
			_aiDriverController.CanTakeInput = false;
		}
		# endregion
		_isStopping = true;
	}

	public void ResetVehicle() {
		
		# region AI Pawn
		if (_controlMode == ControlMode.AIControl) {
			// AIRespawn
			_aiRespawnController.lastTimeToReachNextWP = 0;
			_aiDriverController.currentWaypoint = 0;
		}
		# endregion
		
		TotalTime = 0;
		LapTime = 0;
		_cpCounter = 0;
		_currentLap = 1;
		_currentPosition = 0;
		_isWrongWay = false;
		_isStopping = false;
		_isRespawning = false;
		_lastCheckPoint = null;
		_prevCheckPoint = 0;
		_currentCheckpoint = 0;
		_checkpointOrientation = transform.forward;
	}
	
	void RespawnVehicle(object sender, EventArgs eventArgs) {
		if (_lastCheckPoint != null) 
		{
			_isRespawning = true;
			StartCoroutine("RespawnVehicleHelper");	
		}
	}

    IEnumerator RespawnVehicleHelper()
    {
		_carController.CanTakeInput = false;
		
		rigidbody.freezeRotation = true;
		rigidbody.velocity = Vector3.zero;
		
		//reset vehicle parameters for respawn
		Vector3 startPos = LastCheckPoint.transform.position;
		startPos.y = 30;
		
		//raycast to the currPos and find the height of the terrain and respawn the vehicle on that height
		//this function will avoid flying of the vehicle in sky during respawn
		int layerMask = 1 << LayerMask.NameToLayer("RoadLayer");
	   	RaycastHit objHit;
	 
	   	if( Physics.Raycast(startPos, Vector3.down, out objHit, 100, layerMask)) 
		{
            startPos.y = objHit.point.y;
        }
		
		transform.position = startPos;
        transform.rotation = LastCheckPoint.transform.rotation;
		
		switch (_currentCameraView)
		{
			case CameraViewType.ThirdPerson:
			
				yield return new WaitForSeconds(0.1f);      /* this is to show the vehicle explosion */
				Component[] bodyRenderers = BodyGameObject.GetComponentsInChildren(typeof(MeshRenderer)); 
			    Component[] wheelRenderers = WheelsGameObject.GetComponentsInChildren(typeof(MeshRenderer));
			
			    foreach (Component objRenderer in bodyRenderers)
			    {
			        objRenderer.renderer.enabled = false;
			    }
			    foreach (Component objRenderer in wheelRenderers)
			    {
			        objRenderer.renderer.enabled = false;
			    }
			
			    yield return new WaitForSeconds(0.1f);	          /* this is to show the vehicle explosion */
			
			    foreach (Component objRenderer in bodyRenderers)
			    {
			        objRenderer.renderer.enabled = true;
			    }
			    foreach (Component objRenderer in wheelRenderers)
			    {
			        objRenderer.renderer.enabled = true;
			    }
			
			    yield return new WaitForSeconds(0.1f);          /* this is to show the vehicle explosion */
			
			    foreach (Component objRenderer in bodyRenderers)
			    {
			        objRenderer.renderer.enabled = false;
			    }
			    foreach (Component objRenderer in wheelRenderers)
			    {
			        objRenderer.renderer.enabled = false;
			    }
			
			    yield return new WaitForSeconds(0.1f);          /* this is to show the vehicle explosion */
			
			    foreach (Component objRenderer in bodyRenderers)
			    {
			        objRenderer.renderer.enabled = true;
			    }
			    foreach (Component objRenderer in wheelRenderers)
			    {
			        objRenderer.renderer.enabled = true;
			    }

			    yield return new WaitForSeconds(0.1f);      	  /* this is to show the vehicle explosion */
			
			    foreach (Component objRenderer in bodyRenderers)
			    {
			        objRenderer.renderer.enabled = false;
			    }
			    foreach (Component objRenderer in wheelRenderers)
			    {
			        objRenderer.renderer.enabled = false;
			    }
			
			    yield return new WaitForSeconds(0.1f);         /* this is to show the vehicle explosion */
			
			    foreach (Component objRenderer in bodyRenderers)
			    {
			        objRenderer.renderer.enabled = true;
			    }
			    foreach (Component objRenderer in wheelRenderers)
			    {
			        objRenderer.renderer.enabled = true;
			    }
			
			    yield return new WaitForSeconds(0.5f); 	    /* wait for same time to give the feeling that the vehicle is float in air on respawn */
				
			break;

			case CameraViewType.FirstPerson:
			
				yield return new WaitForSeconds(0.1f);      /* this is to show the vehicle explosion */
				Component[] dashboardRenderers = DashboardGameObject.GetComponentsInChildren(typeof(MeshRenderer)); 
			    foreach (Component objRenderer in dashboardRenderers)
			    {
			        objRenderer.renderer.enabled = false;
			    }
			
			    yield return new WaitForSeconds(0.1f);	          /* this is to show the vehicle explosion */
			
			    foreach (Component objRenderer in dashboardRenderers)
			    {
			        objRenderer.renderer.enabled = true;
			    }
			
			    yield return new WaitForSeconds(0.1f);          /* this is to show the vehicle explosion */
			
			    foreach (Component objRenderer in dashboardRenderers)
			    {
			        objRenderer.renderer.enabled = false;
			    }
			
			    yield return new WaitForSeconds(0.1f);          /* this is to show the vehicle explosion */
			
			    foreach (Component objRenderer in dashboardRenderers)
			    {
			        objRenderer.renderer.enabled = true;
			    }

			    yield return new WaitForSeconds(0.1f);      	  /* this is to show the vehicle explosion */
			
			    foreach (Component objRenderer in dashboardRenderers)
			    {
			        objRenderer.renderer.enabled = false;
			    }
			
			    yield return new WaitForSeconds(0.1f);         /* this is to show the vehicle explosion */
			
			    foreach (Component objRenderer in dashboardRenderers)
			    {
			        objRenderer.renderer.enabled = true;
			    }
			
			    yield return new WaitForSeconds(0.5f); 	    /* wait for same time to give the feeling that the vehicle is float in air on respawn */
				
			break;
			
			default:
			
				yield return new WaitForSeconds(1);
			
			break;
		}

		_carController.CanTakeInput = true;
		rigidbody.freezeRotation = false;
		_isRespawning = false;
    }
	
	void SetDamage () {
	}
	
	void OnGUI() {
	}
	
	public void SetupVehicleView(CameraViewType cameraViewType)
    {
		_currentCameraView = cameraViewType;
		
        switch (cameraViewType)
        {
            case CameraViewType.ThirdPerson:
                DashboardGameObject.SetActiveRecursively(false);
                ShowVehicle();
                break;
            case CameraViewType.FirstPerson:
                HideVehicle();
                DashboardGameObject.SetActiveRecursively(true);
                break;
            case CameraViewType.FirstPersonNoDashBoard:
                HideVehicle();
                DashboardGameObject.SetActiveRecursively(false);
                break;
            default:
                break;
        }
    }

    private void ShowVehicle()
    {
        ToggleVehicleVisibility(true);
    }

	private void HideVehicle ()
    {
        ToggleVehicleVisibility(false);
    }

    private void ToggleVehicleVisibility(bool visibility)
    {
        if (BodyGameObject != null)
        {
            Component[] bodyRenderers = BodyGameObject.GetComponentsInChildren(typeof(Renderer));
            foreach (Component objRenderer in bodyRenderers)
            {
                objRenderer.renderer.enabled = visibility;
            }
        }

        if (WheelsGameObject != null)
        {
            Component[] wheelRenderers = WheelsGameObject.GetComponentsInChildren(typeof(Renderer));
            foreach (Component objRenderer in wheelRenderers)
            {
                objRenderer.renderer.enabled = visibility;
            }
        }
    }
	
	public void SetupSuperStrength(bool visibility)
    {
        Component[] renderers = SuperStrengthGameObject.GetComponentsInChildren(typeof(Renderer));
        foreach (Component objRenderer in renderers)
        {
            objRenderer.renderer.enabled = visibility;
        }
    }
	
	public void SetupStickyWheel(bool activate)
	{
		if (activate)
		{
			if (VehicleType == VehicleType.LargeTractor || 
                VehicleType == VehicleType.Combine)
            {
				_carDynamics.GripFactor = 1.0f;
			} 
			else 
			{
				_carDynamics.GripFactor = 2.0f;
			}
		} 
		else 
		{
			_carDynamics.GripFactor = 1.0f;
		}
	}
	
	void OnTriggerEnter (Collider other) {	
		
		if (_isRaceCompleted == true) {
			return;	
		}
		
		if (_controlMode == ControlMode.AIControl && other.tag != "CP") {
			return;
		}
		
		bool handleVibrate = false;
		
		switch (other.tag)
		{
		case "CP":
			Checkpoint cp = (Checkpoint)other.gameObject.GetComponent(typeof(Checkpoint));
			
			_checkpointOrientation = other.gameObject.transform.forward;
			_lastCheckPoint = other.gameObject;
			_prevCheckPoint = _currentCheckpoint;
			_currentCheckpoint = cp.CheckPointIndex;
			
			if (_prevCheckPoint != _currentCheckpoint)
			{
				if (_currentCheckpoint == (_prevCheckPoint + 1) || (_currentCheckpoint == 1 && _prevCheckPoint == _checkPointsCount))
                {
					_cpCounter = _cpCounter + 1;
				} 
				else if (_currentCheckpoint == (_prevCheckPoint - 1) || (_currentCheckpoint == _checkPointsCount && _prevCheckPoint == 1)) 
				{
					 _cpCounter = _cpCounter - 1;
				}
			}
			
			if (_cpCounter >= _checkPointsCount)
            {
				_currentLap = _currentLap + 1;
				_cpCounter = 0;
				LapTime = 0;
			}
		
			CheckpointCollisioneventArgs cpEventArgs = new CheckpointCollisioneventArgs();
			cpEventArgs.CheckpointNumber = cp.CheckPointIndex;
			OnCheckpointCollision(cpEventArgs);
			break;
		case "PD":
			HandlePowerupCollision(other.gameObject);
			handleVibrate = true;
			break;
		case "SB":
			HandlePowerupCollision(other.gameObject);
			handleVibrate = true;
			break;
		case "SW":
			HandlePowerupCollision(other.gameObject);
			handleVibrate = true;
			break;
		case "SS":
			HandlePowerupCollision(other.gameObject);
			handleVibrate = true;
			break;
		case "PB":
			HandlePowerupCollision(other.gameObject);
			handleVibrate = true;
			break;
		case "CK":
			HandlePenaltyCollision(Penalty.Chicken, other.gameObject);
			handleVibrate = true;
			break;
		case "CW":
			HandlePenaltyCollision(Penalty.Cow, other.gameObject);
			handleVibrate = true;
			break;
		case "WC":
			if (_isVfxOn && WaterSplashPrefab) {
				WaterSplashPrefab.SetActiveRecursively(true);
				_isWaterSplashActive = true;
			}
			break;
		default:
			break;
		}
		
		# region Vibrate
#if UNITY_IPHONE || DROID_PACKAGE
		if (handleVibrate == true) {
			iPhoneUtils.Vibrate();
			handleVibrate = false;
		}
#endif
		# endregion
	}
	
	void OnTriggerExit(Collider exitCollider) {
		
		switch (exitCollider.tag) {
		case "WC":
			if (WaterSplashPrefab) {
				WaterSplashPrefab.SetActiveRecursively(false);
				_isWaterSplashActive = false;
			}
			break;
		default:
			break;
		}
	}
	
	void OnCollisionEnter (Collision collision) 
	{
        if (!_isRespawning && _controlMode == ControlMode.PlayerControl && _resetOnCollision && !_isStopping)
        {
            if (collision.gameObject.layer == 18 ||
                collision.gameObject.layer == 21)
            {
                RespawnVehicle(this, new EventArgs());
            }
        }
		
		if (_controlMode == ControlMode.PlayerControl && collision.gameObject.tag == "AIOBSTACLE") {
			HandlePenaltyCollision(Penalty.AIObstacleVehicle, collision.gameObject);
		}
	}

    private void HandlePowerupCollision(GameObject powerupObject)
    {
		Powerup powerup = (Powerup)powerupObject.GetComponent(typeof(Powerup));
		
		PowerupCollisionEventArgs eventArgs = new PowerupCollisionEventArgs();
		eventArgs.Powerup = powerup;
		
		OnPowerupCollision(eventArgs);
	}
	
    private void HandlePenaltyCollision(Penalty penalty, GameObject collidingObject)
    {
		PenaltyCollisionEventArgs eventArgs = new PenaltyCollisionEventArgs();
		eventArgs.Penalty = penalty;
		eventArgs.CollidingObject = collidingObject;
		
		OnPenaltyCollision(eventArgs);
	}
	
	public void SetAccelerometerSensitivity (float sensitivity)
	{
		MobileCarController cc = (MobileCarController)gameObject.GetComponent(typeof(MobileCarController));
		if (cc != null)
		{
			cc.AccelerometerSensitivity = sensitivity;
		}
	}
	 
	public void TurnOnVfx() {
		_isVfxOn = true;
		
		CarDynamics dynamics = (CarDynamics)gameObject.GetComponent(typeof(CarDynamics));
		
		if (dynamics.skidmarks == null) {
			GameObject newSkid = (GameObject)Instantiate(SkidmarksPrefab);
			dynamics.skidmarks = (Skidmarks)newSkid.GetComponent(typeof(Skidmarks));
		}
		
		Transform wheelSmoke = gameObject.transform.FindChild("VehicleSmoke");
		wheelSmoke.gameObject.active = true;
	}
	
	public void TurnOffVfx() {
		_isVfxOn = false;
		
		CarDynamics dynamics = (CarDynamics)gameObject.GetComponent(typeof(CarDynamics));
		
		if (dynamics.skidmarks != null) {
			GameObject skid = dynamics.skidmarks.gameObject;
			dynamics.skidmarks = null;
			Destroy(skid);
		}
		
		Transform wheelSmoke = gameObject.transform.FindChild("VehicleSmoke");
		wheelSmoke.gameObject.active = false;
	}
}
