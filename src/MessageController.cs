/*
 * Shows stored messages one at a time: BringInMessageScreen loads them from PersistenceManager and
 * starts at the first unread one, and the Next and Previous buttons step through the array.
 * Showing a message marks it read and saves it, and the button states follow the current index.
 * Dismissing hides the screen and raises MessageScreenDismissed.
 */
using System;
using UnityEngine;

public class MessageController : MonoBehaviour {
	public GameObject MessageScreen;
    public SpriteText MessageTitle;
	public SpriteText MessageText;
	public UIButton NextButton;
	public UIButton PreviousButton;

	private MessageData[] _messageData;
	private int _currentIndex;
	 
	public event MessageScreenDismissedDelegate MessageScreenDismissed;

	private void OnMessageScreenDismissed(EventArgs eventArgs){
		if(MessageScreenDismissed != null){
			MessageScreenDismissed(this,eventArgs);
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// With zero messages the screen is shown, but the title, text and button states stay as they
	/// were.
	/// </summary>
	public void BringInMessageScreen(){
		MessageScreen.SetActiveRecursively (true);
		_messageData = PersistenceManager.GetMessages ();

		if(_messageData.Length > 0){
			GetFirstMessage ();
			ShowMessage (_currentIndex);	// Display first message.
		}

	}

	/// <summary>
	/// Falls back to index 0 when every message is read; for example, IsRead values of true, false,
	/// false give index 1.
	/// </summary>
	private void GetFirstMessage(){
		int messagesCount = _messageData.Length;
		_currentIndex = 0;
		if(messagesCount > 0){
			for(int i = 0; i < messagesCount; i++){
				// gets the first unread message
				if(_messageData[i].IsRead == false){ 
					_currentIndex = i;
					return;
				}
			}
		}
	}

	private void ShowMessage(int index){
		MessageTitle.Text = _messageData [index].Title;
		MessageText.Text = _messageData [index].Message;
		// Only a message that was unread is saved, so revisiting it causes no further writes.
		if(_messageData[index].IsRead == false){
			_messageData [index].IsRead = true;
			PersistenceManager.UpdateMessage(_messageData[index]);
		}
		
		SetButtonStates ();
	}

	public void DismissMessageScreen(){
		MessageScreen.SetActiveRecursively (false);
		OnMessageScreenDismissed (new EventArgs ());
	}

	public void NextButtonSelected(){
		if(_currentIndex < _messageData.Length-1){
			_currentIndex += 1;
			ShowMessage(_currentIndex);
		}
		
	}

	public void PreviousButtonSelected(){
		if(_currentIndex > 0){
			_currentIndex -= 1;
			ShowMessage(_currentIndex);
		}
		
	}

	private void CloseButtonSelected(){
		DismissMessageScreen ();
	}

	/// <summary>
	/// For example, with 3 messages at index 2 Previous is enabled and Next is disabled.
	/// </summary>
	private void SetButtonStates(){
		if(_messageData.Length == 1){	// No prev and next buttons.
			PreviousButton.controlIsEnabled = false;
			NextButton.controlIsEnabled = false;
		}else if(_currentIndex == 0){	// Show next button. No prev buttons.
			PreviousButton.controlIsEnabled = false;
			NextButton.controlIsEnabled = true;
		}else{	// Show prev button.
			PreviousButton.controlIsEnabled = true;
			if(_currentIndex == _messageData.Length-1){ 
				// reached end of messages
				NextButton.controlIsEnabled = false;
			}else{
				NextButton.controlIsEnabled = true;
			}
		}
	}
}
