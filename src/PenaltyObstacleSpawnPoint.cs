using System;
using UnityEngine;

/// <summary>
/// Path for one obstacle: it walks between StartPoint and EndPoint, which are in world space, on
/// the difficulties flagged in DifficultyLevels.
/// </summary>
public class PenaltyObstacleSpawnPoint : MonoBehaviour
{
    public float HeightOffset = 0;
    public Vector3 StartPoint = Vector3.zero;
    public Vector3 EndPoint = Vector3.zero;
    /// <summary>
    /// Indexed by the integer value of TrackDifficultyLevel, so the array needs one slot for each
    /// of Easy, Medium and Hard.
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
    /// Any difficulty other than these three gives false.
    /// </summary>
    public bool HasDifficulty(TrackDifficultyLevel difficulty)
    {
        switch (difficulty)
        {
            case TrackDifficultyLevel.Easy:
                {
                    return DifficultyLevels[(int)TrackDifficultyLevel.Easy];
                }

            case TrackDifficultyLevel.Medium:
                {
                    return DifficultyLevels[(int)TrackDifficultyLevel.Medium];
                }

            case TrackDifficultyLevel.Hard:
                {
                    return DifficultyLevels[(int)TrackDifficultyLevel.Hard];
                }
        }

        return false;
    }
}
