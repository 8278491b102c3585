using UnityEngine;

public class FPSLog : MonoBehaviour 
{
	#region Attributes 
	private float _duration; 
	private int _count; 
	private float fps; 
	#endregion Attributes 

	#region Methods (3) 

	// <summary>
	// Called for rendering and handling GUI events.
	// </summary>
	private void OnGUI() 
	{
		// Shows 0 until the first full second has passed.
		GUI.Label(new Rect(10, 10, 100, 100), "FPS = " + fps); 
	}
	// <summary>
	// Use this for initialization 
	// </summary>
	private void Start() 
	{ 
	} 
	// <summary>
	// Update is called once per frame 
	// </summary>
	private void Update() 
	{ 
		_duration += Time.deltaTime; 
		if (_duration >= 1) 
		{
		    fps = _count; 
		    // Resetting to 0 instead of subtracting 1 drops the overshoot. A total of 1.016 s
		    // becomes 0, so each window runs slightly over a second.
		    _duration = 0f; 
		    _count = 0; 
		} 
		// Counted after the reset, so the frame that closes a window is counted in the next
		// window.
		_count++; 
	} 
	#endregion Methods 
}
