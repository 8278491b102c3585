/*
 * Turns this object about the y axis each frame to match the main camera's heading, so a flat
 * sprite faces the view, and skips the work while its renderer is off-screen.
 */
using UnityEngine;

public class SpriteController : MonoBehaviour
{
	public bool IsMeshInVisible;
    public Camera SceneCamera;

	void Start()
    {
        SceneCamera = Camera.main;
	}
	
	// Update is called once per frame
	void Update()
    {
        if ( IsMeshInVisible )
        {
            return; 
        }
	// Only the y angle is copied, so the object's own x and z tilt stay.
	Vector3 eulerAngles = this.transform.eulerAngles;
	eulerAngles.y = SceneCamera.transform.eulerAngles.y;
	this.transform.eulerAngles = eulerAngles;
    }

	void OnBecameVisible()
	{
		IsMeshInVisible = false;
	}
	
	void OnBecameInvisible()
	{
		IsMeshInVisible = true;
	}
}
