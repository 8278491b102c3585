/*
 * NextScreenButtonSelected fills SelectedVehicle with a fresh copy of the chosen type and colour.
 */
using System;

public class VehicleSelectionEventArgs : EventArgs
{
    private VehicleData _selectedVehicle;

    public VehicleData SelectedVehicle { get { return _selectedVehicle; } set { _selectedVehicle = value; } }
}
