using UnityEngine;

/// <summary>
/// A Country Road traffic vehicle (tag AIOBSTACLE). Hitting it costs the player a penalty once.
/// </summary>
public class AIObstacleVehicleController : MonoBehaviour {

	private bool _isCollidedWithPlayerCar;
	private bool _isPaused;

	public bool IsCollidedWithPlayerCar {
		get { return _isCollidedWithPlayerCar; }
		set { _isCollidedWithPlayerCar = value; }
	}

	public bool IsPaused {
		get { return _isPaused; }
		set { _isPaused = value; }
	}
}
