// PLACEHOLDER
public class VehicleCameraController : UnityEngine.MonoBehaviour { public bool IsSpeedBoostPowerupActive; public void SetVehicleCamera(VehicleController v, CameraViewType c){} public void TransitionVehicleCamera(VehicleController v, CameraViewType c){} }
