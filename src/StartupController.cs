/*
 * Component with empty Start and OnGUI handlers; it does nothing at runtime.
 */
using UnityEngine;

public class StartupController : MonoBehaviour
{
    // Use this for initialization
	void Start ()
    {
	}

    void OnGUI()
    {
    }
}
