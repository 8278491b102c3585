/*
 * Places chicken and cow obstacles on the spawn points that are enabled for LevelDifficulty, and
 * handles hits on them. The first SpawnAll that creates anything instantiates one obstacle for
 * each enabled point under this object and caches every PenaltyObstacle child. Later calls reset
 * the cached obstacles instead, reactivating any that used up their spawns. Respawn plays the
 * death sequence and then sends the obstacle back into its walk cycle.
 */
using System;
using UnityEngine;

public class PenaltyObstacleController : MonoBehaviour
{
    public GameObject ChickenPrefab;
    public GameObject CowPrefab;
    public PenaltyObstacleSpawnPoint[] ChickenSpawnPoints;
    public PenaltyObstacleSpawnPoint[] CowSpawnPoints;
    private PenaltyObstacle[] _obstacleArray;
    
    public TrackDifficultyLevel LevelDifficulty;

    private bool _isPopulated;
    
    public void SpawnAll() 
    {
        if (_isPopulated)
        {
            ResetAll();
            return;
        }

        _isPopulated = false;

        if (ChickenPrefab != null)
        {
            for (int i = 0; i < ChickenSpawnPoints.Length; i++)
            {
                if (ChickenSpawnPoints[i].HasDifficulty(LevelDifficulty)) 
                {
                    GameObject spawnObj = Instantiate(ChickenPrefab, ChickenSpawnPoints[i].StartPoint, Quaternion.identity) as GameObject;
                    spawnObj.transform.parent = transform;
                    PenaltyObstacle obstacle = spawnObj.GetComponent<PenaltyObstacle>();
                    
                    // The index is the position within its own array, so a chicken and a cow can
                    // share an index; their tween names still differ by the penalty prefix.
                    obstacle.Init(ChickenSpawnPoints[i], Penalty.Chicken, i);
                    obstacle.Spawn();
                    // Set only when at least one obstacle is created. If none is, the next
                    // SpawnAll scans the spawn points again instead of resetting.
                    _isPopulated = true;
                }
            }
        }

        if (CowPrefab != null)
        {
            for (int i = 0; i < CowSpawnPoints.Length; i++)
            {
                if (CowSpawnPoints[i].HasDifficulty(LevelDifficulty))
                {
                    GameObject spawnObj = Instantiate(CowPrefab, CowSpawnPoints[i].StartPoint, Quaternion.identity) as GameObject;
                    spawnObj.transform.parent = transform;
                    PenaltyObstacle obstacle = spawnObj.GetComponent<PenaltyObstacle>();

                    obstacle.Init(CowSpawnPoints[i], Penalty.Cow, i);
                    obstacle.Spawn();
                    _isPopulated = true;
                }
            }
        }

        // Cached for ResetAll.
        PenaltyObstacle[] arr = GetComponentsInChildren<PenaltyObstacle>();
        _obstacleArray = new PenaltyObstacle[arr.Length];
        arr.CopyTo(_obstacleArray, 0);
    }

    private void ResetAll()
    {
        foreach (PenaltyObstacle p in _obstacleArray)
        {
            if (!p.gameObject.active)
            {
                p.gameObject.SetActiveRecursively(true);
            }
            p.Reset();
        }
    }


    /// <summary>
    /// A hit on an obstacle that is already dying is ignored, so overlapping hits cannot start a
    /// second death sequence.
    /// </summary>
    public void Respawn(GameObject spawnObj, bool causesPenalty)
    {
        PenaltyObstacle obstacle = spawnObj.GetComponent<PenaltyObstacle>();
        if (obstacle.IsDying())
        {
            return;
        }
        StartCoroutine(RespawnHelper(obstacle, causesPenalty));
    }

    /// <summary>
    /// Takes 4 seconds from the hit to Respawn. After that the obstacle either waits another 4
    /// seconds below its start point or is deactivated.
    /// </summary>
    private System.Collections.IEnumerator RespawnHelper(PenaltyObstacle obstacle, bool causesPenalty)
    {
        // stop obstacle from moving
        obstacle.StopWalkAnimation();

        // play death anim by fading and moving up
        obstacle.StartDeathAnimation(causesPenalty);

        // wait while anim is played
        yield return new WaitForSeconds(4.0f);

        // stop death animation
        obstacle.StopDeathAnimation();

        //respawn
        obstacle.Respawn();
    }
}
