/*
 * Moves a penalty obstacle back and forth between its spawn point's StartPoint and EndPoint with
 * iTween, mirroring the sprite to match its walking direction as seen by the camera. Init must run
 * before Spawn: it binds the spawn point and builds the tween names that later StopByName calls
 * use. When hit, StartDeathAnimation fades the obstacle out while it rises. Respawn then parks it
 * 1000 units below StartPoint and either walks again after 4 seconds or deactivates once
 * MaxSpawnCount spawns are used. Reset clears the count and restarts the cycle.
 */
using System.Collections;
using UnityEngine;

public class PenaltyObstacle : MonoBehaviour
{
	/// <summary>
	/// Sprite animation indices for the death animation with and without a penalty; index 0 is
	/// played while walking.
	/// </summary>
	private const int kDeathAnimPenalty = 1;
    private const int kDeathAnimNoPenalty = 2;
   
	public Penalty ObstacleType;
    public float ObstacleSpeed = 3.0f;
    private bool _isForwardDirLook = true;
	
	public PackedSprite ObstacleSprite;
    public PenaltyObstacleSpawnPoint SpawnPoint;
    public MeshVisibility Visibility;

    private string _fadeToAlphaAnim;
    private string _moveByDeltaYAnim;
    private bool _isDying;
    private bool _isFading;
    private bool _isMovingUp;

    /// <summary>
    /// A negative X scale mirrors the sprite so it faces the other way.
    /// </summary>
    private Vector3 kPositiveScale = new Vector3(1, 1, 1);
    private Vector3 kNegativeScale = new Vector3(-1, 1, 1);
    private string _startToEndAnimName;
    private string _endToStartAnimName;
    private bool _isMovingStartToEnd;
    private bool _isMovingEndToStart;

    /// <summary>
    /// Counts Spawn calls since Init or Reset; Respawn compares it with the spawn point's
    /// MaxSpawnCount.
    /// </summary>
    private int _spawnCount;
    private Camera _mainCamera;

    void Start()
    {
        _mainCamera = Camera.mainCamera;
    }

    /// <summary>
    /// Penalty.Chicken at index 2, for example, names its outward tween "Chicken_ob_StartToEnd_2".
    /// </summary>
    public void Init(PenaltyObstacleSpawnPoint sp, Penalty penalty, int index)
    {
        SpawnPoint = sp;
        ObstacleType = penalty;
        _spawnCount = 0;

        _fadeToAlphaAnim = penalty.ToString() + "death_ftoa" + index.ToString();
        _moveByDeltaYAnim = penalty.ToString() + "death_mbydy" + index.ToString();
        _startToEndAnimName = penalty.ToString() + "_ob_StartToEnd_" + index.ToString();
        _endToStartAnimName = penalty.ToString() + "_ob_EndToStart_" + index.ToString();
        ObstacleSprite = (PackedSprite) GetComponentInChildren(typeof(PackedSprite));
        Visibility = (MeshVisibility) GetComponentInChildren(typeof(MeshVisibility));
    }

    public void Spawn()
    {
        MoveFromStartToEnd();
        _spawnCount++;
    }

    public void Respawn()
    {
        // With MaxSpawnCount 1, the first Spawn brings the count to 1, so the first Respawn
        // deactivates the obstacle instead of spawning it again.
        if (_spawnCount < SpawnPoint.MaxSpawnCount)
        {
            transform.position = SpawnPoint.StartPoint - Vector3.up*1000.0f;
            StartCoroutine(DelayedSpawn(4.0f));
		}
        else
        {
            transform.position = SpawnPoint.StartPoint - Vector3.up * 1000.0f;
            gameObject.SetActiveRecursively(false);
        }
	}

    /// <summary>
    /// Stops any pending delayed spawn and any running tweens, then spawns again after half a
    /// second with the count back at zero.
    /// </summary>
    public void Reset()
    {
        _spawnCount = 0;
        StopAllCoroutines();
        StopAllAnimations();
        transform.position = SpawnPoint.StartPoint - Vector3.up * 1000.0f;
        StartCoroutine(DelayedSpawn(0.5f));
    }

    private IEnumerator DelayedSpawn(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Spawn();
	}

    public void OnReachedEndPoint()
    {
        MoveFromEndToStart();
	}

    public void OnReachedStartPoint()
    {
        MoveFromStartToEnd();
	}

    private void MoveFromStartToEnd()
    {
        // Each leg snaps to its starting point and then moves at constant speed. Its completion
        // callback starts the opposite leg, so the back-and-forth continues until a tween is
        // stopped by name.
        transform.position = SpawnPoint.StartPoint;
        _isMovingEndToStart = false;

        ObstacleSprite.StopAnim();
        iTween.MoveTo(gameObject, iTween.Hash("name", _startToEndAnimName, "position", SpawnPoint.EndPoint, "speed", ObstacleSpeed, "easetype", "linear", "oncompletetarget", gameObject, "oncomplete", "OnReachedEndPoint"));
        ObstacleSprite.PlayAnim(0);

        _isMovingStartToEnd = true;
    }

    private void MoveFromEndToStart()
    {
        transform.position = SpawnPoint.EndPoint;
        _isMovingStartToEnd = false;

        ObstacleSprite.StopAnim();
        iTween.MoveTo(gameObject, iTween.Hash("name", _endToStartAnimName, "position", SpawnPoint.StartPoint, "speed", ObstacleSpeed, "easetype", "linear", "oncompletetarget", gameObject, "oncomplete", "OnReachedStartPoint"));
        ObstacleSprite.PlayAnim(0);

        _isMovingEndToStart = true;
	}

    public void StopWalkAnimation()
    {
        ObstacleSprite.StopAnim();
        if (_isMovingStartToEnd)
        {
            iTween.StopByName(gameObject, _startToEndAnimName, true);
        }
        else if (_isMovingEndToStart)
        {
            iTween.StopByName(gameObject, _endToStartAnimName, true);
        }
	}

    public void OnFadingCompleted()
    {
        _isFading = false;
	}

    public void OnMovingUpCompleted()
    {
        _isMovingUp = false;
	}

    /// <summary>
    /// The _isDying guard makes a second hit during the death animation do nothing. The fade and
    /// the 2-unit rise both take 3.5 seconds, inside the controller's 4-second wait.
    /// </summary>
    public void StartDeathAnimation(bool causesPenalty)
    {
        if (!_isDying)
        {
            ObstacleSprite.StopAnim();
            ObstacleSprite.PlayAnim(causesPenalty ? kDeathAnimPenalty : kDeathAnimNoPenalty);

            _isFading = true;
            iTween.FadeTo(gameObject, iTween.Hash("name", _fadeToAlphaAnim, "alpha", 0.0f, "time", 3.5f, "oncompletetarget", gameObject, "oncomplete", "OnFadingCompleted"));

            _isMovingUp = true;
            iTween.MoveBy(gameObject, iTween.Hash("name", _moveByDeltaYAnim, "y", 2.0f, "time", 3.5f, "oncompletetarget", gameObject, "oncomplete", "OnMovingUpCompleted"));

            _isDying = true;
        }
    }


    /// <summary>
    /// Used by Reset. If the obstacle is dying, this stops any fade or rise tween still running and
    /// sets the child materials back to white to undo the fade. Otherwise it stops the current
    /// walking leg and the sprite animation.
    /// </summary>
    public void StopAllAnimations()
    {
        if (_isDying)
        {
            if (_isFading)
            {
                iTween.StopByName(gameObject, _fadeToAlphaAnim, true);
                _isFading = false;
            }

            if (_isMovingUp)
            {
                iTween.StopByName(gameObject, _moveByDeltaYAnim, true);
                _isMovingUp = false;
            }

            _isDying = false;
            foreach (Transform child in transform)
            {
                child.renderer.material.color = Color.white;
			}
        }
        else
        {
            if (_isMovingStartToEnd)
            {
                iTween.StopByName(gameObject, _startToEndAnimName, true);
            }
            else if (_isMovingEndToStart)
            {
                iTween.StopByName(gameObject, _endToStartAnimName, true);
            }

            ObstacleSprite.StopAnim();
		}
	}

    /// <summary>
    /// Sets the child colours back to white without stopping any tween; the controller calls this
    /// after its 4-second wait, when the 3.5-second tweens have finished.
    /// </summary>
    public void StopDeathAnimation()
    {
        if (_isDying)
        {
            foreach (Transform child in transform)
            {
                child.renderer.material.color = Color.white;
            }
            _isDying = false;
        }
    }

    public bool IsDying()
    {
        return _isDying;
	}

    /// <summary>
    /// Runs only while the mesh is visible and a spawn point is set. The yaw is the camera's yaw
    /// minus 180; while dying, mirroring is skipped and the scale stays positive.
    /// </summary>
    void Update()
    {
        if ((Visibility.IsVisible) && 
            (SpawnPoint != null))
        {
            Vector3 finalEulerAngles = transform.eulerAngles;

            finalEulerAngles.y = _mainCamera.transform.eulerAngles.y - 180;

            if (_isDying)
            {
                transform.localScale = kPositiveScale;
                transform.eulerAngles = finalEulerAngles;                
                return;
            }

            // The path direction crossed with the camera's forward vector points up or down
            // depending on which way the path runs across the view. For a path along +X seen by a
            // camera looking along +Z, +X × +Z = -Y, so _isForwardDirLook is false and a
            // start-to-end walk is mirrored.
            Vector3 forwardDir = Vector3.Cross(SpawnPoint.EndPoint - SpawnPoint.StartPoint,
                                               _mainCamera.transform.forward);

            float value = Vector3.Dot(forwardDir, Vector3.up);
            _isForwardDirLook = value > 0 ? true : false;

            if ((_isForwardDirLook && _isMovingStartToEnd) ||
                (!_isForwardDirLook && _isMovingEndToStart))
            {
                transform.localScale = kPositiveScale;
            }
            else
            {
                transform.localScale = kNegativeScale;
            }

            transform.eulerAngles = finalEulerAngles;
        }
    }
}
