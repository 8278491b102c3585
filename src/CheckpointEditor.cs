using UnityEngine;
using System;
public class CheckpointEditor : MonoBehaviour {
	private string nodeName;
	private string number;
	// Use this for initialization
	void Start () 
	{
		foreach(Transform child in transform)
		{
			// Every direct child must carry a Checkpoint, or ck is null and the assignment below
			// throws.
			Checkpoint ck = (Checkpoint)child.transform.GetComponent(typeof(Checkpoint));
			nodeName=child.transform.name;
			// Drops the first 10 characters of the name. A 12-character name ending in "07" gives
			// 7. A shorter name, or any non-digit left over, throws.
			number=nodeName.Remove(0,10);
			ck.CheckPointIndex=Convert.ToInt32(number);

		}



	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
