using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the transition scene for a moment, then reports it done so that AppController loads the
/// scene it has queued.
/// </summary>
public class TransitionSceneController : MonoBehaviour {

	public event SceneDismissedDelegate SceneDismissed;

	// AppController subscribes in OnLevelWasLoaded, after Awake, so the event is raised from Start.
	private IEnumerator Start() {
		yield return new WaitForSeconds(0.5f);

		SceneNavigationEventArgs eventArgs = new SceneNavigationEventArgs();
		eventArgs.DismissedScene = Scene.TransitionScene;

		OnSceneDismissed(eventArgs);
	}

	private void OnSceneDismissed(SceneNavigationEventArgs eventArgs) {
		if (SceneDismissed != null) {
			SceneDismissed(this, eventArgs);
		}
	}
}
