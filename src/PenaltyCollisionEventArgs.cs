/*
 * Pairs a Penalty value with a game object for a penalty collision.
 */
using UnityEngine;

public class PenaltyCollisionEventArgs
{
    private Penalty _penalty;
	private GameObject _collidingObject;
	
    public Penalty Penalty { get { return _penalty; } set { _penalty = value; } }
	public GameObject CollidingObject { get { return _collidingObject; } set { _collidingObject = value; } }
}

