/// <summary>
/// Handler signature for a vehicle choice, carrying VehicleSelectionEventArgs.
/// </summary>
public delegate void VehicleSelectedDelegate(object sender, VehicleSelectionEventArgs eventArgs);
