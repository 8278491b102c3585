/*
 * Draws an edit-mode gizmo at this view point: a green sphere when the parent's AIDriver uses
 * obstacle avoidance, otherwise a cyan one when the parent's AIDriverController does. It needs a
 * parent transform.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ViewPointBehaviour : MonoBehaviour {
	private AIDriver aiDriver;
	private AIDriverController aiDriverController;
	
	public void OnDrawGizmos ()
	{	
		// Nothing is drawn while the game is playing.
		if (Application.isPlaying == false)
		{
			AIDriver driver = gameObject.transform.parent.GetComponent<AIDriver>();
			if (driver != null)
			{
				if (driver.useObstacleAvoidance == true)
				{
					Gizmos.color = Color.green;
					Gizmos.DrawWireSphere(gameObject.transform.position, 0.1f);
				}
			}
			else
			{
				AIDriverController multiDriver = gameObject.transform.parent.GetComponent<AIDriverController>();
				if (multiDriver != null)
				{
					if (multiDriver.useObstacleAvoidance == true)
					{
						Gizmos.color = Color.cyan;
						Gizmos.DrawWireSphere(gameObject.transform.position, 0.1f);
					}
				}
			}
		}
	}
}
