using UnityEngine;

/// <summary>
/// Puts Country Road traffic on the road for a race: a third of the vehicles on Easy, two thirds on
/// Medium, all of them on Hard.
/// </summary>
public class AIObstacleVehicleMasterController : MonoBehaviour {

	public AIObstacleVehicleController[] ObstacleVehicles;

	private Vector3[] _startPositions;
	private Quaternion[] _startRotations;

	private void Start() {
		_startPositions = new Vector3[ObstacleVehicles.Length];
		_startRotations = new Quaternion[ObstacleVehicles.Length];
		for (int i = 0; i < ObstacleVehicles.Length; i++) {
			_startPositions[i] = ObstacleVehicles[i].transform.position;
			_startRotations[i] = ObstacleVehicles[i].transform.rotation;
		}
	}

	public void SpawnForLevel(TrackDifficultyLevel level) {
		Reset();
		int count = ObstacleVehicles.Length * (int)level / 3;
		for (int i = 0; i < count; i++) {
			ObstacleVehicles[i].gameObject.SetActiveRecursively(true);
		}
	}

	public void PauseAllObstacleVehicles() {
		SetPaused(true);
	}

	public void ResumeAllObstacleVehicles() {
		SetPaused(false);
	}

	// Called by GameController on game over; the engine never calls it.
	public void Reset() {
		for (int i = 0; i < ObstacleVehicles.Length; i++) {
			ObstacleVehicles[i].gameObject.SetActiveRecursively(false);
			ObstacleVehicles[i].transform.position = _startPositions[i];
			ObstacleVehicles[i].transform.rotation = _startRotations[i];
			ObstacleVehicles[i].IsCollidedWithPlayerCar = false;
			ObstacleVehicles[i].IsPaused = false;
		}
	}

	private void SetPaused(bool isPaused) {
		for (int i = 0; i < ObstacleVehicles.Length; i++) {
			ObstacleVehicles[i].IsPaused = isPaused;
		}
	}
}
