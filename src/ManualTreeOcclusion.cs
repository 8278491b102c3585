/*
 * Enables the renderer of any collider that enters this trigger and disables it again when that
 * collider leaves.
 */
using UnityEngine;

public class ManualTreeOcclusion : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        if (other.renderer != null)
        {
            other.renderer.enabled = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.renderer != null)
        {
            other.renderer.enabled = false;
        }
    }
}
