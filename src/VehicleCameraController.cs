/*
 * Parents the camera to a vehicle with zero local rotation and places it at the local offset for
 * the chosen view. SetVehicleCamera jumps there at once, while TransitionVehicleCamera slides
 * there over 0.5 seconds in a coroutine. Any view but ThirdPerson uses FirstPersonCameraPosition.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// On the main camera: rides on the player's vehicle, at the position set for each camera view.
/// </summary>
public class VehicleCameraController : MonoBehaviour {

	// GameController changes the vehicle view 0.75 seconds after a transition starts.
	private const float TRANSITION_TIME = 0.5f;

	public Vector3 ThirdPersonCameraPosition;
	public Vector3 FirstPersonCameraPosition;

	private bool _isSpeedBoostPowerupActive;

	public bool IsSpeedBoostPowerupActive {
		get { return _isSpeedBoostPowerupActive; }
		set { _isSpeedBoostPowerupActive = value; }
	}

	public void SetVehicleCamera(VehicleController vehicle, CameraViewType cameraViewType) {
		AttachToVehicle(vehicle);
		transform.localPosition = GetCameraPosition(cameraViewType);
	}

	public void TransitionVehicleCamera(VehicleController vehicle, CameraViewType cameraViewType) {
		AttachToVehicle(vehicle);
		StartCoroutine("MoveCamera", GetCameraPosition(cameraViewType));
	}

	private void AttachToVehicle(VehicleController vehicle) {
		// Stops an earlier slide so it cannot keep pulling the camera toward an old offset after
		// the switch.
		StopCoroutine("MoveCamera");
		transform.parent = vehicle.transform;
		transform.localRotation = Quaternion.identity;
	}

	private Vector3 GetCameraPosition(CameraViewType cameraViewType) {
		return cameraViewType == CameraViewType.ThirdPerson ? ThirdPersonCameraPosition : FirstPersonCameraPosition;
	}

	private IEnumerator MoveCamera(Vector3 targetPosition) {
		Vector3 startPosition = transform.localPosition;
		float startTime = Time.time;
		while (Time.time - startTime < TRANSITION_TIME) {
			// Example: 0.25 s after the start the fraction is 0.5, so the camera sits halfway.
			transform.localPosition = Vector3.Lerp(startPosition, targetPosition, (Time.time - startTime) / TRANSITION_TIME);
			yield return null;
		}
		// The loop exits before the fraction reaches 1, so the exact target is set here.
		transform.localPosition = targetPosition;
	}
}
