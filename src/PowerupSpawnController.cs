/*
 * Places powerups and point bags at spawn points chosen by track difficulty, and brings collected
 * ones back later within a cap. SpawnAll destroys every child of this object, then for each type
 * instantiates one prefab copy at each of the first N spawn points, parents it here and counts it.
 * Respawn is called with a collected powerup; its coroutine hides it, waits, then re-enables it
 * only while that type's counter is below the difficulty's cap. SpawnAll resets the counters and
 * the coroutine raises them, so the caps limit spawns plus respawns per SpawnAll round.
 */
using System.Collections; 
using System.Collections.Generic;
using UnityEngine;

public class PowerupSpawnController : MonoBehaviour
{
    /// <summary>
    /// How many entries of each spawn-point array SpawnAll uses at each difficulty; each must not
    /// exceed the length of the matching array set in the Inspector.
    /// </summary>
    private const int EASY_LEVEL_SPEED_BOOST_SPAWN_POINT_COUNT          = 1;
    private const int MEDIUM_LEVEL_SPEED_BOOST_SPAWN_POINT_COUNT        = 1;
    private const int HARD_LEVEL_SPEED_BOOST_SPAWN_POINT_COUNT          = 1;
    /// <summary>
    /// Caps on the running counter checked in RespawnHelper; with a spawn-point count of 1 and a
    /// cap of 1, the counter is already 1 after SpawnAll, so 1 &lt; 1 fails and a collected speed
    /// boost is not brought back.
    /// </summary>
    private const int EASY_LEVEL_SPEED_BOOST_POWERUP_COUNT              = 1;
    private const int MEDIUM_LEVEL_SPEED_BOOST_POWERUP_COUNT            = 1;
    private const int HARD_LEVEL_SPEED_BOOST_POWERUP_COUNT              = 1;

    private const int EASY_LEVEL_STICKY_WHEELS_SPAWN_POINT_COUNT        = 1;
    private const int MEDIUM_LEVEL_STICKY_WHEELS_SPAWN_POINT_COUNT      = 1;
    private const int HARD_LEVEL_STICKY_WHEELS_SPAWN_POINT_COUNT        = 1;
    private const int EASY_LEVEL_STICKY_WHEELS_POWERUP_COUNT            = 1;
    private const int MEDIUM_LEVEL_STICKY_WHEELS_POWERUP_COUNT          = 1;
    private const int HARD_LEVEL_STICKY_WHEELS_POWERUP_COUNT            = 1;

    private const int EASY_LEVEL_POINT_DOUBLER_SPAWN_POINT_COUNT        = 1;
    private const int MEDIUM_LEVEL_POINT_DOUBLER_SPAWN_POINT_COUNT      = 1;
    private const int HARD_LEVEL_POINT_DOUBLER_SPAWN_POINT_COUNT        = 1;
    private const int EASY_LEVEL_POINT_DOUBLER_POWERUP_COUNT            = 1;
    private const int MEDIUM_LEVEL_POINT_DOUBLER_POWERUP_COUNT          = 1;
    private const int HARD_LEVEL_POINT_DOUBLER_POWERUP_COUNT            = 1;

    private const int EASY_LEVEL_SUPER_STRENGTH_SPAWN_POINT_COUNT        = 1;
    private const int MEDIUM_LEVEL_SUPER_STRENGTH_SPAWN_POINT_COUNT      = 1;
    private const int HARD_LEVEL_SUPER_STRENGTH_SPAWN_POINT_COUNT        = 1;
    private const int EASY_LEVEL_SUPER_STRENGTH_POWERUP_COUNT            = 1;
    private const int MEDIUM_LEVEL_SUPER_STRENGTH_POWERUP_COUNT          = 1;
    private const int HARD_LEVEL_SUPER_STRENGTH_POWERUP_COUNT            = 1;

    /// <summary>
    /// Point bags use 5 spawn points against a cap of 10: SpawnAll leaves the counter at 5, so five
    /// respawns pass the check (counter 5 to 9) and later collections stay hidden until the next
    /// SpawnAll.
    /// </summary>
    private const int EASY_LEVEL_POINT_BAG_SPAWN_POINT_COUNT        = 5;
    private const int MEDIUM_LEVEL_POINT_BAG_SPAWN_POINT_COUNT      = 5;
    private const int HARD_LEVEL_POINT_BAG_SPAWN_POINT_COUNT        = 5;
    private const int EASY_LEVEL_POINT_BAG_COUNT                    = 10;
    private const int MEDIUM_LEVEL_POINT_BAG_COUNT                  = 10;
    private const int HARD_LEVEL_POINT_BAG_COUNT                    = 10;

    /// <summary>
    /// Spawn locations per type; SpawnAll indexes them from 0, so an array shorter than the
    /// difficulty's count throws IndexOutOfRangeException.
    /// </summary>
    public PowerupSpawnPoint[] SpeedBoostSpawnPoints;
    public PowerupSpawnPoint[] StickyWheelsSpawnPoints;
    public PowerupSpawnPoint[] SuperStrengthSpawnPoints;
    public PowerupSpawnPoint[] PointDoublerSpawnPoints;
    public PowerupSpawnPoint[] PointCollectibleSpawnPoints;

    /// <summary>
    /// Prefabs copied at each spawn point; each needs a Powerup component, since SpawnAll assigns
    /// its SpawnPoint right after GetComponent.
    /// </summary>
    public GameObject   SpeedBoostPrefab;
    public GameObject   StickyWheelsPrefab;
    public GameObject   SuperStrengthPrefab;
    public GameObject   PointDoublerPrefab;
    public GameObject   PointCollectiblePrefab;

    private TrackDifficultyLevel _trackDifficultyLevel;
    /// <summary>
    /// Powerups of each type spawned or respawned since the last SpawnAll, compared with the
    /// POWERUP_COUNT caps.
    /// </summary>
    private int  _speedBoostPowerupCount;
    private int  _stickyWheelsPowerupCount;
    private int  _pointDoublerPowerupCount;
    private int  _superStrengthPowerupCount;
    private int  _pointBagCount;
    
    /// <summary>
    /// Read by SpawnAll and by RespawnHelper after its wait, so a change takes effect at the next
    /// spawn or respawn decision; Start sets Easy, replacing any value assigned before it runs.
    /// </summary>
    public TrackDifficultyLevel TrackDifficultyLevel
    {
        set { _trackDifficultyLevel = value; }
        get { return _trackDifficultyLevel; }
    }

    // Use this for initialization
	void Start ()
    {
        // Counters start at 0; _pointBagCount is left at its field default, which is also 0.
        _trackDifficultyLevel = TrackDifficultyLevel.Easy;
        _speedBoostPowerupCount = 0;
        _stickyWheelsPowerupCount = 0;
        _pointDoublerPowerupCount = 0;
        _superStrengthPowerupCount = 0;
	}
    
    /// <summary>
    /// Rebuilds the whole set: counters reset, counts chosen by _trackDifficultyLevel, then each
    /// type spawned in turn, so calling it again replaces every earlier powerup.
    /// </summary>
    public void SpawnAll()
    {
        _speedBoostPowerupCount = 0;
        _stickyWheelsPowerupCount = 0;
        _pointDoublerPowerupCount = 0;
        _superStrengthPowerupCount = 0;
        _pointBagCount = 0;

        int speedBoostSpawnPointCount = 0;
        int stickyWheelsSpawnPointCount = 0;
        int pointDoublerSpawnPointCount = 0;
        int superStrengthSpawnPointCount = 0;
        int pointCollectibleSpawnPointCount = 0;

        // Get spawn point counts
        switch (_trackDifficultyLevel)
        {
            case TrackDifficultyLevel.Easy:
            {
                speedBoostSpawnPointCount       = EASY_LEVEL_SPEED_BOOST_SPAWN_POINT_COUNT;
                stickyWheelsSpawnPointCount     = EASY_LEVEL_STICKY_WHEELS_SPAWN_POINT_COUNT;
                pointDoublerSpawnPointCount     = EASY_LEVEL_POINT_DOUBLER_SPAWN_POINT_COUNT;
                superStrengthSpawnPointCount    = EASY_LEVEL_SUPER_STRENGTH_SPAWN_POINT_COUNT;
                pointCollectibleSpawnPointCount = EASY_LEVEL_POINT_BAG_SPAWN_POINT_COUNT;
            }
            break;

            case TrackDifficultyLevel.Medium:
            {
                speedBoostSpawnPointCount       = MEDIUM_LEVEL_SPEED_BOOST_SPAWN_POINT_COUNT;
                stickyWheelsSpawnPointCount     = MEDIUM_LEVEL_STICKY_WHEELS_SPAWN_POINT_COUNT;
                pointDoublerSpawnPointCount     = MEDIUM_LEVEL_POINT_DOUBLER_SPAWN_POINT_COUNT;
                superStrengthSpawnPointCount    = MEDIUM_LEVEL_SUPER_STRENGTH_SPAWN_POINT_COUNT;
                pointCollectibleSpawnPointCount = MEDIUM_LEVEL_POINT_BAG_SPAWN_POINT_COUNT;
            }
            break;

            case TrackDifficultyLevel.Hard:
            {
                speedBoostSpawnPointCount       = HARD_LEVEL_SPEED_BOOST_SPAWN_POINT_COUNT;
                stickyWheelsSpawnPointCount     = HARD_LEVEL_STICKY_WHEELS_SPAWN_POINT_COUNT;
                pointDoublerSpawnPointCount     = HARD_LEVEL_POINT_DOUBLER_SPAWN_POINT_COUNT;
                superStrengthSpawnPointCount    = HARD_LEVEL_SUPER_STRENGTH_SPAWN_POINT_COUNT;
                pointCollectibleSpawnPointCount = HARD_LEVEL_POINT_BAG_SPAWN_POINT_COUNT;
            }
            break;

            // Any other difficulty value falls back to the Easy counts.
            default:
            {
                speedBoostSpawnPointCount       = EASY_LEVEL_SPEED_BOOST_SPAWN_POINT_COUNT;
                stickyWheelsSpawnPointCount     = EASY_LEVEL_STICKY_WHEELS_SPAWN_POINT_COUNT;
                pointDoublerSpawnPointCount     = EASY_LEVEL_POINT_DOUBLER_SPAWN_POINT_COUNT;
                superStrengthSpawnPointCount    = EASY_LEVEL_SUPER_STRENGTH_SPAWN_POINT_COUNT;
                pointCollectibleSpawnPointCount = EASY_LEVEL_POINT_BAG_SPAWN_POINT_COUNT;
            }
            break;
        }

        // Delete all already existing powerups
        foreach (Transform child in this.transform)
        {
            // Every child is destroyed, not only powerups; Destroy takes effect at the end of the
            // frame, so the old children still exist alongside the new ones until then.
            Destroy(child.gameObject);
        }

        // Spawn Speed boosts
        for ( int i = 0; i < speedBoostSpawnPointCount; i++ )
        {
            // Uses the i-th spawn point's position with no rotation; the same index links the
            // powerup back to its spawn point.
            GameObject powerupGameObject = (GameObject)Instantiate(SpeedBoostPrefab, SpeedBoostSpawnPoints[i].transform.position, Quaternion.identity);
            Powerup powerup = (Powerup)powerupGameObject.GetComponent(typeof(Powerup));
            powerup.SpawnPoint = SpeedBoostSpawnPoints[i];
            
            // Parenting here is what lets the next SpawnAll find and destroy this copy.
            powerupGameObject.transform.parent = this.transform;

            // After the loop the counter equals the spawn-point count, which is where the respawn
            // cap check starts from.
            _speedBoostPowerupCount++;
        }

        // Spawn Sticky Wheels
        for ( int i = 0; i < stickyWheelsSpawnPointCount; i++ )
        {
            GameObject powerupGameObject = (GameObject)Instantiate(StickyWheelsPrefab, StickyWheelsSpawnPoints[i].transform.position, Quaternion.identity);
            Powerup powerup = (Powerup)powerupGameObject.GetComponent(typeof(Powerup));
            powerup.SpawnPoint = StickyWheelsSpawnPoints[i];

            powerupGameObject.transform.parent = this.transform;

            _stickyWheelsPowerupCount++;
        }

        // Spawn Point Doublers
        for ( int i = 0; i < pointDoublerSpawnPointCount; i++ )
        {
            GameObject powerupGameObject = (GameObject)Instantiate(PointDoublerPrefab, PointDoublerSpawnPoints[i].transform.position, Quaternion.identity);
            Powerup powerup = (Powerup)powerupGameObject.GetComponent(typeof(Powerup));
            powerup.SpawnPoint = PointDoublerSpawnPoints[i];

            powerupGameObject.transform.parent = this.transform;

            _pointDoublerPowerupCount++;
        }

        // Spawn Super Strengths
        for ( int i = 0; i < superStrengthSpawnPointCount; i++ )
        {
            GameObject powerupGameObject = (GameObject)Instantiate(SuperStrengthPrefab, SuperStrengthSpawnPoints[i].transform.position, Quaternion.identity);
            Powerup powerup = (Powerup)powerupGameObject.GetComponent(typeof(Powerup));
            powerup.SpawnPoint = SuperStrengthSpawnPoints[i];

            powerupGameObject.transform.parent = this.transform;

            _superStrengthPowerupCount++;
        }

        // Spawn Point Bags
        for ( int i = 0; i < pointCollectibleSpawnPointCount; i++ )
        {
            GameObject powerupGameObject = (GameObject)Instantiate(PointCollectiblePrefab, PointCollectibleSpawnPoints[i].transform.position, Quaternion.identity);
            Powerup powerup = (Powerup)powerupGameObject.GetComponent(typeof(Powerup));
            powerup.SpawnPoint = PointCollectibleSpawnPoints[i];

            powerupGameObject.transform.parent = this.transform;

            _pointBagCount++;
        }
    }

    /// <summary>
    /// Starts the coroutine by name on this controller, so it runs only while this object stays
    /// active; the caller returns at once.
    /// </summary>
    public void Respawn(Powerup powerup)
    {
        StartCoroutine("RespawnHelper", powerup);
    }

    /// <summary>
    /// Timeline for one collected powerup: shrink over 0.3 s, deactivate at 0.35 s, then after 30
    /// more seconds decide with the current difficulty's caps whether to show it again in its old
    /// place.
    /// </summary>
    IEnumerator RespawnHelper(Powerup powerup)
    {
        // Disabling the collider first stops the powerup being collected again during the shrink
        // animation.
        powerup.gameObject.collider.enabled = false;
        iTween.ScaleTo(powerup.gameObject, new Vector3(0.0f, 0.0f, 0.0f), 0.3f);
        // Waits slightly longer than the 0.3 s shrink so the tween finishes before the object is
        // deactivated.
        yield return new WaitForSeconds(0.35f);
        powerup.gameObject.SetActiveRecursively(false);

        // Wait for 30 seconds
        yield return new WaitForSeconds(30.0f);

        // Caps are looked up after the wait, so a difficulty change during those 30 seconds
        // applies.
        int speedBoostPowerupCount      = 0;
        int stickyWheelsPowerupCount    = 0;
        int pointDoublerPowerupCount    = 0;
        int superStrengthPowerupCount   = 0;
        int pointBagCount               = 0;
        
        // No default case: an unlisted difficulty leaves every cap at 0, so no respawn happens.
        switch ( _trackDifficultyLevel )
        {
            case TrackDifficultyLevel.Easy:
            {
                speedBoostPowerupCount      = EASY_LEVEL_SPEED_BOOST_POWERUP_COUNT;
                stickyWheelsPowerupCount    = EASY_LEVEL_STICKY_WHEELS_POWERUP_COUNT;
                pointDoublerPowerupCount    = EASY_LEVEL_POINT_DOUBLER_POWERUP_COUNT;
                superStrengthPowerupCount   = EASY_LEVEL_SUPER_STRENGTH_POWERUP_COUNT;
                pointBagCount               = EASY_LEVEL_POINT_BAG_COUNT;
            }
            break;

            case TrackDifficultyLevel.Medium: 
            {
                speedBoostPowerupCount      = MEDIUM_LEVEL_SPEED_BOOST_POWERUP_COUNT;
                stickyWheelsPowerupCount    = MEDIUM_LEVEL_STICKY_WHEELS_POWERUP_COUNT;
                pointDoublerPowerupCount    = MEDIUM_LEVEL_POINT_DOUBLER_POWERUP_COUNT;
                superStrengthPowerupCount   = MEDIUM_LEVEL_SUPER_STRENGTH_POWERUP_COUNT;
                pointBagCount               = MEDIUM_LEVEL_POINT_BAG_COUNT;
            }
            break;

            case TrackDifficultyLevel.Hard: 
            {
                speedBoostPowerupCount      = HARD_LEVEL_SPEED_BOOST_POWERUP_COUNT;
                stickyWheelsPowerupCount    = HARD_LEVEL_STICKY_WHEELS_POWERUP_COUNT;
                pointDoublerPowerupCount    = HARD_LEVEL_POINT_DOUBLER_POWERUP_COUNT;
                superStrengthPowerupCount   = HARD_LEVEL_SUPER_STRENGTH_POWERUP_COUNT;
                pointBagCount               = HARD_LEVEL_POINT_BAG_COUNT;
            }
            break;
        }

        bool isRespawnPossible = false;

        switch ( powerup.PowerupType )
        {
            case PowerupType.SpeedBoost:
            {
                // Passing the check both allows this respawn and uses up one slot of the cap.
                if ( _speedBoostPowerupCount < speedBoostPowerupCount )
                {
                    isRespawnPossible = true;
                    _speedBoostPowerupCount++;
                }
            }
            break;

            case PowerupType.StickyWheels:
            {
                if ( _stickyWheelsPowerupCount < stickyWheelsPowerupCount )
                {
                    isRespawnPossible = true;
                    _stickyWheelsPowerupCount++;
                }
            }
            break;

            case PowerupType.PointDoubler:
            {
                if ( _pointDoublerPowerupCount < pointDoublerPowerupCount )
                {
                    isRespawnPossible = true;
                    _pointDoublerPowerupCount++;
                }
            }
            break;

            case PowerupType.SuperStrength:
            {
                if ( _superStrengthPowerupCount < superStrengthPowerupCount )
                {
                    isRespawnPossible = true;
                    _superStrengthPowerupCount++;
                }
            }
            break;

            case PowerupType.PointBag:
            {
                if ( _pointBagCount < pointBagCount )
                {
                    isRespawnPossible = true;
                    _pointBagCount++;
                }
            }
            break;
        }

        // When not possible, the powerup stays inactive until SpawnAll destroys it.
        if ( isRespawnPossible )
        {
            // Reactivates the same object at its old position rather than instantiating a new one.
            powerup.gameObject.SetActiveRecursively(true);
            // The shrink left the scale at zero, so it must be set back; the value 2 is fixed
            // here, not read from the prefab.
            powerup.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
            powerup.gameObject.collider.enabled = true;
        }
    }
}
