// PLACEHOLDER
public class AIObstacleVehicleController : UnityEngine.MonoBehaviour { public bool IsCollidedWithPlayerCar; }
