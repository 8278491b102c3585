// Stand-in for the vehicle-physics add-on (UnityCar, customised for this game): the fields the game sets and reads; no simulation.
using UnityEngine;

/// <summary>
/// Holds vehicle-physics settings as plain fields; each SetupInitialParameters is empty and
/// RespawnVehicle is never raised here.
/// </summary>
public class CarDynamics : MonoBehaviour
{
	public enum Controller { Axis, Mouse, Mobile }
	public Controller controller;
	public Skidmarks skidmarks;
	public bool IsActive, arcadeMode, beckman;
	public float GripFactor;
	public void SetupInitialParameters() { }
}

public class Drivetrain : MonoBehaviour
{
	public bool IsActive;
	public float finalDriveRatio, maxPower, maxPowerRPM, minRPM, maxRPM, engageRPM, disengageRPM, shiftDownRPM, velo;
	public int gear;
	public void SetupInitialParameters() { }
}

public class CarController : MonoBehaviour
{
	public bool IsActive, CanTakeInput, IsAutoAccelerationOn, steerAssistance;
	public float CurrentSteering, CurrentThrottle, CurrentBrake;
	public event RespawnVehicleDelegate RespawnVehicle;
	public void SetupInitialParameters() { }
}

public class MobileCarController : CarController
{
	public float AccelerometerSensitivity;
}

public class MouseCarController : CarController { }

public class AxisCarController : CarController { }

public class SoundController : MonoBehaviour
{
	public float SettingsVolume;
}

public class Skidmarks : MonoBehaviour { }

public class WheelCollider : Collider
{
	public float steerAngle;
}
