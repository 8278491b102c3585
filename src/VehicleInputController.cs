/*
 * Passes an assigned VehicleController's steering data out as input, with flags for enabling input
 * and automatic acceleration that other components set and read. GetInput reads neither flag
 * itself. When no controller is assigned, it returns a freshly constructed SteerData.
 */
using UnityEngine;


/// Vehicle Input -----------------------------------------------------------
public class VehicleInputController : MonoBehaviour 
{
	// Properties
	public  bool IsEnabled					{ set { _isEnabled = value; }  			get { return _isEnabled;} }
	public  bool AutoAcceleration			{ set { _autoAcceleration = value; }  	get { return _autoAcceleration;} }
	public  VehicleController PlayerVehicleController		{ set { _vehicleController = value; }  	get { return _vehicleController;} }
	
	// Controller
	private bool _isEnabled = false;			// Not input allowed
	private bool _autoAcceleration = false;		// Auto acceleration check
	
	// Cache
	private VehicleController _vehicleController;	
	
	
	// Input ---------------------------------------
	public SteerData GetInput()
	{
		if(_vehicleController != null)
		{
			return _vehicleController.SteerData;
		}
		else
		{
			return( new SteerData() );
		}
	}
}
