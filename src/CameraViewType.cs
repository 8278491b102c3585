/// <summary>
/// VehicleCameraController gives ThirdPerson its own position; both first-person values share one.
/// </summary>
public enum CameraViewType
{
	ThirdPerson,
	FirstPerson,
	FirstPersonNoDashBoard
}
