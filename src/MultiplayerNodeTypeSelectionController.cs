/*
 * Shows the host-or-join screen and turns its buttons into events. Host and Join first raise their
 * node-type event. Every button then plays the out animation, waits 0.3 seconds, hides the screen
 * and raises ScreenDismissed with this screen as the source. Host and Join lead to vehicle
 * selection and Back to the main menu. BringInMultiplayerNodeTypeSelectionMenu activates the
 * screen before playing its in animation.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Lets the player host a multiplayer game or join one, then moves on to vehicle selection.
/// </summary>
public class MultiplayerNodeTypeSelectionController : MonoBehaviour {

	public GameObject MultiplayerNodeTypeSelectionScreen;

	/// <summary>
	/// One instance is reused for every dismissal, so a handler that keeps it will see later
	/// dismissals overwrite its values.
	/// </summary>
	private ScreenNavigationEventArgs _screenNavEventArgs = new ScreenNavigationEventArgs();

	public event ScreenDismissedDelegate ScreenDismissed;
	public event MultiplayerHostTypeSelectedDelegate HostTypeSelected;
	public event MultiplayerClientTypeSelectedDelegate ClientTypeSelected;

	public void BringInMultiplayerNodeTypeSelectionMenu() {
		MultiplayerNodeTypeSelectionScreen.SetActiveRecursively(true);
		iTweenEvent.GetEvent(MultiplayerNodeTypeSelectionScreen, "MultiplayerNodeTypeSelectionInAnim").Play();
	}

	// The node type is reported before the dismissal, which reads it to bring in the host or
	// client vehicle screen.
	public void HostButtonSelected() {
		if (HostTypeSelected != null) {
			HostTypeSelected(this, CreateEventArgs(MultiplayerNodeType.Server));
		}
		DismissScreen(ScreenItem.VehicleSelection);
	}

	public void JoinButtonSelected() {
		if (ClientTypeSelected != null) {
			ClientTypeSelected(this, CreateEventArgs(MultiplayerNodeType.Client));
		}
		DismissScreen(ScreenItem.VehicleSelection);
	}

	public void BackButtonSelected() {
		DismissScreen(ScreenItem.MainMenu);
	}

	private MultiplayerNodeTypeEventArgs CreateEventArgs(MultiplayerNodeType nodeType) {
		MultiplayerNodeTypeEventArgs eventArgs = new MultiplayerNodeTypeEventArgs();
		eventArgs.MultiplayerNodeType = nodeType;
		return eventArgs;
	}

	private void DismissScreen(ScreenItem toScreen) {
		// Runs as a coroutine so the out animation plays over frames before the event fires.
		StartCoroutine("RaiseScreenDismissedEventWithDelay", toScreen);
	}

	private IEnumerator RaiseScreenDismissedEventWithDelay(ScreenItem toScreen) {
		iTweenEvent.GetEvent(MultiplayerNodeTypeSelectionScreen, "MultiplayerNodeTypeSelectionOutAnim").Play();

		yield return new WaitForSeconds(0.3f);

		MultiplayerNodeTypeSelectionScreen.SetActiveRecursively(false);

		_screenNavEventArgs.FromScreen = ScreenItem.MultiplayerNodeTypeSelection;
		_screenNavEventArgs.ToScreen = toScreen;

		OnScreenDismissed(_screenNavEventArgs);
	}

	protected void OnScreenDismissed(ScreenNavigationEventArgs eventArgs) {
		// With no subscribers, the dismissal ends quietly after the screen is hidden.
		if (ScreenDismissed != null && eventArgs != null) {
			ScreenDismissed(this, eventArgs);
		}
	}
}
