/// <summary>
/// Handler signature taking the sender and a plain System.EventArgs.
/// </summary>
public delegate void CameraToggleButtonClickedDelegate(object sender, System.EventArgs eventArgs);
