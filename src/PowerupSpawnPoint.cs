/*
 * Marks a scene position for one powerup type and draws its icon, named IconFileName plus ".png",
 * and a unit cube there in the editor.
 */
using UnityEngine;

public class PowerupSpawnPoint : MonoBehaviour
{
    public PowerupType  PowerupType;
    public Texture2D    Icon;
    public string       IconFileName;

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(this.transform.position, IconFileName + ".png");
        Gizmos.DrawCube(this.transform.position, new Vector3(1.0f, 1.0f, 1.0f));
    }
}
