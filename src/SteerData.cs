/// <summary>
/// Holds steer, brake and throttle as floats. The constructor sets all three to zero, and the
/// properties store any value without clamping.
/// </summary>
public class SteerData
{
	#region  Attributes

	private float _steer;
	private float _brake;
	private float _throttle;

	public SteerData()
    {
        _steer = 0.0F;
        _brake = 0.0F;
        _throttle = 0.0F;
    }

	#endregion

	#region  Properties
	public float Steer {
		get { return _steer; }
		set { _steer = value; }
	}
	
	public float Brake {
		get { return _brake; }
		set { _brake = value; }
	}
	
	public float Throttle {
		get { return _throttle; }
		set { _throttle = value; }
	}
	#endregion
}
