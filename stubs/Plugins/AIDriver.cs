// Stand-in for the AI-driver add-on: the fields the game sets and reads; no driving.
using UnityEngine;

/// <summary>
/// Holds driver flags, pedals and waypoint state as plain fields; every SetupInitialParameters is
/// empty.
/// </summary>
public class AIDriver : MonoBehaviour
{
	public bool useObstacleAvoidance;
}

public class AIDriverController : MonoBehaviour
{
	public bool IsActive, CanTakeInput, useObstacleAvoidance;
	public float steeringSpeed, WayPointSpeedFactor;
	public int currentWaypoint;
	public void SetupInitialParameters() { }
}

public class AIDriverMotor : MonoBehaviour
{
	public bool IsActive;
	public float CurrentSpeed, aiBrakePedal, aiSpeedPedal;
	public WheelCollider flWheelCollider;
	public void SetupInitialParameters() { }
}

public class AIMotorMapping : MonoBehaviour
{
	public bool IsActive;
	public void SetupInitialParameters() { }
}

public class AIRespawnController : MonoBehaviour
{
	public bool IsActive;
	public float lastTimeToReachNextWP;
	public VehicleController Vehicle;
	public void SetupInitialParameters() { }
}

public class AIWaypoint : MonoBehaviour
{
	public float speed;
}
