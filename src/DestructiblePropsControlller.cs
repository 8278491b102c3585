/*
 * Start records each prop's world position and rotation once, and ResetPosition writes them back
 * to the same array slots. The DestructibleProps array must therefore keep its length and order
 * after Start.
 */
using UnityEngine;

/// <summary>
/// Puts the props that vehicles knock over back where the scene placed them.
/// </summary>
public class DestructiblePropsControlller : MonoBehaviour {

	public GameObject[] DestructibleProps;

	private Vector3[] _startPositions;
	private Quaternion[] _startRotations;

	private void Start() {
		_startPositions = new Vector3[DestructibleProps.Length];
		_startRotations = new Quaternion[DestructibleProps.Length];
		for (int i = 0; i < DestructibleProps.Length; i++) {
			_startPositions[i] = DestructibleProps[i].transform.position;
			_startRotations[i] = DestructibleProps[i].transform.rotation;
		}
	}

	/// <summary>
	/// Before Start has run, the saved arrays are null and this throws.
	/// </summary>
	public void ResetPosition() {
		for (int i = 0; i < DestructibleProps.Length; i++) {
			DestructibleProps[i].transform.position = _startPositions[i];
			DestructibleProps[i].transform.rotation = _startRotations[i];
		}
	}
}
