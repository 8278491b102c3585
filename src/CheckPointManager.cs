/*
 * Holds settings for placing checkpoint markers along a path and draws scene-view gizmos for the
 * two chosen path points. Only OnDrawGizmos reads any of these fields, and it reads just the two
 * point flags and positions. Start and Update are empty, so none of the other settings are used by
 * code shown here; the editor or other scripts set them.
 */
using System.Collections;
using UnityEngine;

public class CheckPointManager : MonoBehaviour
{
    #region Attributes

    public float angle;

    public GameObject CheckpointPrefab;
    public ArrayList CpMarkers;
    public float DistanceFromGround = 15f;
    public Vector3 extrapoint = Vector3.zero;
    public Vector3 FirstPoint = Vector3.zero;
    public bool isBug;
    public bool isEndPath;
    public bool isFirstPointSet;
    public bool isSecondPointSet;
    public float Length = 40f;
    public float offset;
    public Vector3 PathDirection = Vector3.zero;
    public string Prefix = "CP";
    public float RequirdAngle;
    public Vector3 SecondPoint = Vector3.zero;
    public float stepOffset = 0.1f;
    public int noOfCheckPoints = 3;
    public int index;

    #endregion Attributes

    #region Methods (3)

    // Private Methods (3) 

    private void OnDrawGizmos()
    {
        // Gizmos draw only in the editor scene view, and this colour applies to both markers drawn
        // below.
        Gizmos.color = new Color(255, 0, 0, 0.5f);
        // The flags, not the vectors, decide whether a point is drawn, so an unset point left at
        // Vector3.zero does not show a marker at the origin.
        if (isFirstPointSet)
            Gizmos.DrawCube(FirstPoint, new Vector3(5, 5, 5));

        // The second point is drawn as a wireframe and the first as a solid cube, which tells the
        // two apart in the scene view.
        if (isSecondPointSet)
            Gizmos.DrawWireCube(SecondPoint, new Vector3(5, 5, 5));
    }

    // Start is called once before the first execution of Update after the MonoBehaviour is created

    private void Start()
    {
    }

    // Update is called once per frame

    private void Update()
    {
    }

    #endregion Methods
}
