// PLACEHOLDER
public class AIObstacleVehicleMasterController : UnityEngine.MonoBehaviour { public void PauseAllObstacleVehicles(){} public new void Reset(){} public void ResumeAllObstacleVehicles(){} public void SpawnForLevel(TrackDifficultyLevel l){} }
