/*
 * Records in IsVisible whether any camera currently sees this object's renderer.
 */
using UnityEngine;

public class MeshVisibility : MonoBehaviour {

    /// <summary>
    /// Stays true until Unity first reports the object invisible.
    /// </summary>
    public bool IsVisible = true;

    void OnBecameVisible()
    {
        IsVisible = true;
    }

    void OnBecameInvisible()
    {
        IsVisible = false;
    }
}
