using System;
using UnityEngine;

/// <summary>
/// The messages item on the menu screens. It is visible while there are unread messages and opens
/// the message screen when tapped; each time it is shown the messages are downloaded and stored.
/// </summary>
public class MessageMiniViewController : MonoBehaviour {

	public GameObject MessageView;
	public WebServicesManager WebServiceManager;

	private bool _isViewShown;

	public event MessageButtonSelectedDelegate MessageButtonSelected;

	private void Start() {
		WebServiceManager.WebServiceResponseObtained += new WebServicesManager.WebServiceResponseObtainedDelegate(WebServicesManager_WebServiceResponseObtained);
	}

	public void ShowMessageViewForScreen(ScreenItem screen) {
		_isViewShown = true;
		SetMessagesMenuItemVisibility();
		WebServiceManager.GetAllMessages();
	}

	public void HideMessageView() {
		_isViewShown = false;
		MessageView.SetActiveRecursively(false);
	}

	public void SetMessagesMenuItemVisibility() {
		bool hasUnreadMessages = false;
		foreach (MessageData message in PersistenceManager.GetMessages()) {
			hasUnreadMessages |= !message.IsRead;
		}
		MessageView.SetActiveRecursively(_isViewShown && hasUnreadMessages);
	}

	private void MessagesMenuItemSelected() {
		if (MessageButtonSelected != null) {
			MessageButtonSelected(this, EventArgs.Empty);
		}
	}

	// Downloaded messages keep the read state already stored under the same id.
	private void WebServicesManager_WebServiceResponseObtained(object sender, WebServiceResponseEventArgs eventArgs) {
		if ("GET_ALL_MESSAGES" != eventArgs.Operation || eventArgs.ResponseType != WebServiceResponseType.Success
			|| eventArgs.ResponseCode != OperationResponseCode.OperationSuccess) {
			return;
		}

		MessageData[] messages = (MessageData[])eventArgs.Response;
		foreach (MessageData storedMessage in PersistenceManager.GetMessages()) {
			foreach (MessageData message in messages) {
				if (message.MessageId == storedMessage.MessageId && storedMessage.IsRead) {
					message.IsRead = true;
				}
			}
		}
		PersistenceManager.SaveMessages(messages);
		SetMessagesMenuItemVisibility();
	}
}
