/*
 * Component with an enabled flag, false by default, and an emitter setup method taking a vehicle
 * type.
 */
using UnityEngine;

public class DustTrailController : MonoBehaviour {

	#region  Attributes

	private bool _isEnabled = false;

	#endregion
	
	#region  Properties
	public bool IsEnabled {
		get { return _isEnabled; }
		set { _isEnabled = value; }
	}
	#endregion

	public void SetupEmitter(VehicleType vehicleType)
	{
	}
	
}
