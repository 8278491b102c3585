// PLACEHOLDER
public class ObstacleVehicleController : UnityEngine.MonoBehaviour { public void SetupVehicleParameters(){} public void StartVehicle(){} }
