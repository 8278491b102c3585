/*
 * Defines the path for one penalty obstacle: the two points it walks between, how many times it
 * may spawn, and the difficulties on which it appears. The editor draws the path as a line in
 * PathColor.
 */
using System;
using UnityEngine;

public class PenaltyObstacleSpawnPoint : MonoBehaviour
{
    public float HeightOffset = 0;
    public Vector3 StartPoint = Vector3.zero;
    public Vector3 EndPoint = Vector3.zero;
    /// <summary>
    /// One slot for each of Easy, Medium and Hard, indexed by the enum value less one (Easy is 1).
    /// </summary>
    public bool[] DifficultyLevels = { false, false, false };
    public int MaxSpawnCount = 1;      

    // color coding for entities
    public String PathName = "ObstaclePath";
    public Color PathColor = Color.white;
    public bool MoveWithParent = true;

    void OnDrawGizmos()
    {
        Gizmos.color = PathColor;
        Gizmos.DrawLine(StartPoint, EndPoint);
    }

    /// <summary>
    /// Values other than Easy, Medium and Hard return false without touching the array. The array
    /// needs at least three slots for Hard to be read.
    /// </summary>
    public bool HasDifficulty(TrackDifficultyLevel difficulty)
    {
        switch (difficulty)
        {
            case TrackDifficultyLevel.Easy:
                {
                    return DifficultyLevels[(int)TrackDifficultyLevel.Easy - 1];
                }

            case TrackDifficultyLevel.Medium:
                {
                    return DifficultyLevels[(int)TrackDifficultyLevel.Medium - 1];
                }

            case TrackDifficultyLevel.Hard:
                {
                    return DifficultyLevels[(int)TrackDifficultyLevel.Hard - 1];
                }
        }

        return false;
    }
}
