using UnityEngine;

/// <summary>
/// Country Road traffic that sets off from its place in the scene when each race starts.
/// </summary>
public class ObstacleVehicleController : MonoBehaviour {

	private Vector3 _startPosition;
	private Quaternion _startRotation;
	private bool _isRunning;

	private void Start() {
		_startPosition = transform.position;
		_startRotation = transform.rotation;
	}

	public void SetupVehicleParameters() {
		_isRunning = false;
		transform.position = _startPosition;
		transform.rotation = _startRotation;
	}

	public void StartVehicle() {
		_isRunning = true;
	}
}
