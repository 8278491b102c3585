/*
 * Drives one screen that either registers a new player or edits an existing player's profile,
 * depending on the RegisterMode given to BringInRegistrationScreen. Opening runs a coroutine that
 * shows the widgets for that mode, animates the screen in, and then fills the fields with defaults
 * or with values from PlayerData. PlayerData must be assigned before a submit in either mode,
 * because submitting writes the form into it. The register and update buttons validate the form,
 * copy it into PlayerData and send one web request at a time. Replies arrive through the handler
 * subscribed in Start: success dismisses the screen and raises PlayerRegistered or
 * PlayerProfileUpdated, and any failure shows an alert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerRegistrationController : MonoBehaviour {
	
	/// <summary>
	/// Button state numbers passed to SetState: NORMAL shows a button as usable and DISABLED shows
	/// it greyed out.
	/// </summary>
	private const int 	NORMAL							= 0;
	private const int 	DISABLED 						= 3;
	
	private const string ERROR_CONNECTING_TO_SERVER 	= "Error connecting to server.";
	private const string UNABLE_TO_CONNECT_TO_SERVER 	= "Unable to connect to server.";
	private const string EMAIL_ALREADY_EXISTS				= "Email already exists.";
	private const string USERNAME_ALREADY_EXISTS			= "Username already exists.";
	
	public GameObject RegisterScreen;
	
	public UITextField EmailText;
	public UITextField PasswordText;
	public UITextField FullNameText;
	public UITextField UsernameText;
	public UITextField UsernameDisabledText;
	public UITextField ZipCode;
	
	public UIStateToggleBtn SendUpdatesCheckBox;
	
	public WebServicesManager 	WebServiceManager;
	public GameMessageController GameMsgController;
	
	public UIButton GenderPrevButton;
	public UIButton GenderNextButton;
	public UIButton AgeNextButton;
	public UIButton AgePrevButton;		
	
	public UIPanelManager GenderPanelManager;
	public UIPanelManager AgePanelManager;		
	
	public GameObject RegistrationOnlyItems;
	public GameObject UpdateProfileOnlyItems;
	
	private RegisterMode 	_registerScreenMode;
	private Gender 			_gender;
	private Age 			_ageGroup;
	private PlayerData 		_playerData;
	/// <summary>
	/// True from a validated submit until a reply is handled, so a second submit is ignored while a
	/// request is pending; it is also reset each time the screen opens.
	/// </summary>
	private bool			_isProcessingWebServiceRequest;
	
	/// <summary>
	/// True only from the end of the opening coroutine until dismissal starts; replies that arrive
	/// outside that window are ignored.
	/// </summary>
	bool					_isScreenActive;
			
	/// <summary>
	/// A single instance is reused for every dismissal, with FromScreen and ToScreen set just
	/// before DismissRegistrationScreen is called.
	/// </summary>
	private ScreenNavigationEventArgs _screenNavEventArgs;
	
	public event ScreenDismissedDelegate ScreenDismissed;
	public event PlayerRegisteredDelegate PlayerRegistered;
	public event PlayerRegisteredDelegate PlayerProfileUpdated;
	
	public PlayerData PlayerData { 
		
		get { return _playerData; }
		set { _playerData = value; }
	}
	
	private void OnScreenDismissed(ScreenNavigationEventArgs eventArgs) {
		
		// Any pending web request is cancelled before listeners learn that the screen has closed.
		WebServiceManager.KillServiceRequest();
		
		if(ScreenDismissed != null)
			ScreenDismissed(this, eventArgs);
	}
	
	private void OnPlayerRegistered(PlayerRegistrationEventArgs eventArgs) {
		
		if(PlayerRegistered != null)
			PlayerRegistered(this, eventArgs);
	}
	
	private void OnPlayerProfileUpdated(PlayerRegistrationEventArgs eventArgs) {
		
		if(PlayerProfileUpdated != null)
			PlayerProfileUpdated(this, eventArgs);
	}
	
	private void Start() {
		
		_screenNavEventArgs 	= new ScreenNavigationEventArgs();
		
		// Subscribed once for the life of the component; the handler filters replies by operation
		// name and by whether the screen is active.
		WebServiceManager.WebServiceResponseObtained += new WebServicesManager.WebServiceResponseObtainedDelegate(WebServicesManager_WebServiceResponseObtained);
		
		_isScreenActive = false;
	}
	
	public void BringInRegistrationScreen(RegisterMode registerScreenMode) {
		
		_registerScreenMode = registerScreenMode;
		StartCoroutine("ShowRegisterScreen");
	}
	
	IEnumerator ShowRegisterScreen() {
		
		_isProcessingWebServiceRequest = false;
		RegisterScreen.SetActiveRecursively(true);
		
		// Each panel manager is switched off and back on, so it is activated again every time the
		// screen opens.
		GenderPanelManager.gameObject.SetActiveRecursively(false);			
		GenderPanelManager.gameObject.SetActiveRecursively(true);
		
		AgePanelManager.gameObject.SetActiveRecursively(false);			
		AgePanelManager.gameObject.SetActiveRecursively(true);			
		
		if(_registerScreenMode == RegisterMode.Add) {
			
			UpdateProfileOnlyItems.SetActiveRecursively(false);
			RegistrationOnlyItems.SetActiveRecursively(true);
		}
		else {
			RegistrationOnlyItems.SetActiveRecursively(false);
			UpdateProfileOnlyItems.SetActiveRecursively(true);
			
			// In update mode the username appears in a field that cannot be edited; only
			// registration reads UsernameText.
			UsernameDisabledText.controlIsEnabled = false;
		}

		// There is a 0.2 s pause before the in-animation and a 1.0 s pause after it, so the fields
		// are filled and the screen is marked active about 1.2 s after the call.
		yield return new WaitForSeconds(0.2f);
		
		iTweenEvent.GetEvent(RegisterScreen, "RegisterScreenInAnim").Play();

		yield return new WaitForSeconds(1.0f);
		
		if(_registerScreenMode == RegisterMode.Add) {
			
			_gender		= Gender.Male;
			_ageGroup	= Age.Betw13to20;
			
			// The defaults, male and 13 to 20, are the first panels, so only their Next arrows are
			// enabled.
			GenderPanelManager.BringIn((int)GenderPanels.Male);
			AgePanelManager.BringIn((int)AgePanels.Betw13to20);
			
			GenderPrevButton.SetState(DISABLED);
			GenderNextButton.SetState(NORMAL);
			
			GenderPrevButton.controlIsEnabled = false;
			GenderNextButton.controlIsEnabled = true;
			
			AgePrevButton.SetState(DISABLED);
			AgeNextButton.SetState(NORMAL);
			
			AgePrevButton.controlIsEnabled = false;
			AgeNextButton.controlIsEnabled = true;
			
		}
		else {

			FullNameText.Text 			= _playerData.PlayerName;
			UsernameDisabledText.Text 	= _playerData.UserName;
			EmailText.Text 				= _playerData.Email.Trim();
			PasswordText.Text 			= _playerData.Password;
			ZipCode.Text 				= _playerData.ZipCode;
			
			_gender		= _playerData.Gender;
			_ageGroup	= _playerData.AgeGroup;
			
			if(_playerData.AllowCommunication)
				SendUpdatesCheckBox.SetState(1);
			else
				SendUpdatesCheckBox.SetState(0);
		
			// With two gender panels, the stored gender decides which arrow is disabled: Male
			// disables Prev and Female disables Next.
			switch(_playerData.Gender) {
				
				case Gender.Male:
		
					GenderPanelManager.BringIn((int)GenderPanels.Male);
						
					GenderPrevButton.SetState(DISABLED);
					GenderNextButton.SetState(NORMAL);
					
					GenderPrevButton.controlIsEnabled = false;
					GenderNextButton.controlIsEnabled = true;

						break;
					
				case Gender.Female:

					GenderPanelManager.BringIn((int)GenderPanels.Female);
					
					GenderPrevButton.SetState(NORMAL);
					GenderNextButton.SetState(DISABLED);
					
					GenderPrevButton.controlIsEnabled = true;
					GenderNextButton.controlIsEnabled = false;

					
						break;
			}
			
			switch(_playerData.AgeGroup) {
				
				case Age.Betw13to20:
			
					AgePanelManager.BringIn((int)AgePanels.Betw13to20);
					
					AgePrevButton.SetState(DISABLED);
					AgeNextButton.SetState(NORMAL);
					
					AgePrevButton.controlIsEnabled = false;
					AgeNextButton.controlIsEnabled = true;

						break;
						
				case Age.Over40:
					
					AgePanelManager.BringIn((int)AgePanels.Over40);
					
					AgePrevButton.SetState(NORMAL);
					AgeNextButton.SetState(DISABLED);
					
					AgePrevButton.controlIsEnabled = true;
					AgeNextButton.controlIsEnabled = false;
					
						break;
					
				default:
					
					// The middle age groups map to the panel one below their Age value; for
					// example, an Age value of 2 opens panel 1, with both arrows enabled.
					AgePanelManager.BringIn((int)_playerData.AgeGroup - 1);
					
					AgePrevButton.SetState(NORMAL);
					AgeNextButton.SetState(NORMAL);
					
					AgePrevButton.controlIsEnabled = true;
					AgeNextButton.controlIsEnabled = true;
					
						break;
			}
			
		}
		
		_isScreenActive = true;
	}
	
	public void RegisterPlayer(PlayerData player) {
		
		// The password is passed as a separate argument as well as inside the player record.
		WebServiceManager.RegisterPlayer(player, player.Password);
	}	
	
	private void CloseButtonSelected() {
		
		_screenNavEventArgs.FromScreen 	= ScreenItem.Register;
		_screenNavEventArgs.ToScreen 	= ScreenItem.MainMenu;
		
		DismissRegistrationScreen();
	}
	
	private void RegisterButtonSelected() {
		
		if(!_isProcessingWebServiceRequest) {
			
			string fullName 	= FullNameText.Text;
			// No nickname is collected, so an empty one is always stored.
			string nickName 	= string.Empty;
			string userName 	= UsernameText.Text;
			string email 		= EmailText.Text;
			string password 	= PasswordText.Text;
			string zipCode		= ZipCode.Text;
			string invalidEntry	= string.Empty;
			
			// The visible panel decides the gender and age group; an index that matches no case
			// leaves the previous value.
			switch(GenderPanelManager.CurrentPanel.index) {
				
				case (int)GenderPanels.Male:
				
					_gender = Gender.Male;
					
						break;
				
				case (int)GenderPanels.Female:
				
					_gender = Gender.Female;
					
						break;
			}
			
			switch(AgePanelManager.CurrentPanel.index) {
				
				case (int)AgePanels.Betw13to20:
					
					_ageGroup = Age.Betw13to20;
					
						break;
					
				case (int)AgePanels.Betw21to30:
					
					_ageGroup = Age.Betw21to30;
					
						break;
					
				case (int)AgePanels.Betw31to40:
					
					_ageGroup = Age.Betw31to40;
					
						break;
					
				case (int)AgePanels.Over40:
					
					_ageGroup = Age.Over40;
					
						break;
			}
			
			// Fields are checked after trimming but stored untrimmed, so a value of only spaces
			// counts as empty.
			if(string.IsNullOrEmpty(userName.Trim()) || string.IsNullOrEmpty(password.Trim()) || string.IsNullOrEmpty(fullName.Trim()) || string.IsNullOrEmpty(zipCode.Trim())) {
			
				invalidEntry = "Full Name/ Username/ Password/ Zip fields must not be empty.";
			}
			
			// Email is optional. Because this check runs after the empty-field check, its message
			// replaces that one when both fail.
			if(email.Trim() != string.Empty) {
				if(!DataValidator.IsEmail(email.Trim())) {
					
					invalidEntry = "Please enter a valid Email address.";
					
				}
			}

			if(string.Empty != invalidEntry) {
				
				GameMsgController.BringInAlertScreen(
					string.Empty, 
					invalidEntry, 
					MessageDialogType.Ok);
				
				return;
				
			}
			
			// The flag is set only after validation passes, so a rejected form can be corrected
			// and sent again at once.
			_isProcessingWebServiceRequest = true;
			
			_playerData.PlayerName 			= fullName;
			_playerData.NickName 			= nickName;
			_playerData.Email 				= email;
			_playerData.Password 			= password;
			_playerData.UserName 			= userName;
			_playerData.AllowCommunication	= SendUpdatesCheckBox.StateNum == 1 ? true : false;
			_playerData.Gender 				= _gender;
			_playerData.AgeGroup 			= _ageGroup;
			_playerData.ZipCode 			= zipCode;
			
			RegisterPlayer(_playerData);
		}
		
	} 
	
	public void DismissRegistrationScreen() {
		
		// Cleared before the out-animation starts, so a reply that arrives during the 1 s
		// animation is ignored.
		_isScreenActive = false;
		StartCoroutine("DismissRegister");
	}

	IEnumerator DismissRegister() {
		
		iTweenEvent.GetEvent(RegisterScreen, "RegisterScreenOutAnim").Play();
			
		yield return new WaitForSeconds(1.0f);
		
		GenderPanelManager.gameObject.SetActiveRecursively(false);			
		AgePanelManager.gameObject.SetActiveRecursively(false);			
		
		RegisterScreen.SetActiveRecursively(false);
		
		OnScreenDismissed(_screenNavEventArgs);
	}
	
	private void WebServicesManager_WebServiceResponseObtained(object sender, WebServiceResponseEventArgs eventArgs) {
		
		// Replies while the screen is inactive are dropped without clearing the processing flag;
		// ShowRegisterScreen resets that flag on the next open.
		if(!_isScreenActive)
			return;
		
		if("REGISTER_PLAYER" == eventArgs.Operation) {
			
			string message = string.Empty;
			
			switch(eventArgs.ResponseType) {
			
				case WebServiceResponseType.Success:
					
					// A success reply with any other response code leaves message empty, so no
					// alert is shown, although the processing flag is still cleared.
					switch(eventArgs.ResponseCode) {
						case OperationResponseCode.OperationSuccess:
							
								// After registering, the player goes on to the leaderboard, and
								// the event carries the player record returned by the server
								// rather than the local one.
								_screenNavEventArgs.FromScreen 	= ScreenItem.Register;
								_screenNavEventArgs.ToScreen 	= ScreenItem.LeaderBoard;
								
								DismissRegistrationScreen();
							
									PlayerRegistrationEventArgs registrationArgs 	= new PlayerRegistrationEventArgs();
									registrationArgs.Player 						= (PlayerData)eventArgs.Response;
									
									OnPlayerRegistered(registrationArgs);
							
									break;
							
						case OperationResponseCode.AlreadyExistingMAilId:
							
							message = EMAIL_ALREADY_EXISTS;
							
								break;
							
						case OperationResponseCode.AlreadyExistingUserName:
							
							message = USERNAME_ALREADY_EXISTS;
							
								break;
							
					}
					break;
						
				case WebServiceResponseType.Failure:
					
						message = ERROR_CONNECTING_TO_SERVER;
					
							break;
					
				case WebServiceResponseType.TimeOut:
					
						message = UNABLE_TO_CONNECT_TO_SERVER;
					
							break;
			}
			
			if(string.Empty != message) {
				
					GameMsgController.BringInAlertScreen(string.Empty, message, MessageDialogType.Ok);
			}
		}
		else if("UPDATE_PLAYER" == eventArgs.Operation) {
			
			string message = string.Empty;
			
			switch(eventArgs.ResponseType) {
			
				case WebServiceResponseType.Success:
					
					switch(eventArgs.ResponseCode) {
						case OperationResponseCode.OperationSuccess:
							
								_screenNavEventArgs.FromScreen 	= ScreenItem.Register;
								_screenNavEventArgs.ToScreen 	= ScreenItem.MainMenu;
								
								DismissRegistrationScreen();
							
									PlayerRegistrationEventArgs profileUpdateArgs 	= new PlayerRegistrationEventArgs();
									// A profile update reports the local record that was just
									// sent, not a record from the reply.
									profileUpdateArgs.Player 						= _playerData;
									
									OnPlayerProfileUpdated(profileUpdateArgs);
							
									break;
							
						case OperationResponseCode.AlreadyExistingMAilId:
							
							message = EMAIL_ALREADY_EXISTS;
							
								break;
					}
					break;
						
				case WebServiceResponseType.Failure:
					
						message = ERROR_CONNECTING_TO_SERVER;
					
							break;
					
				case WebServiceResponseType.TimeOut:
					
						message = UNABLE_TO_CONNECT_TO_SERVER;
					
							break;
			}
			
			if(string.Empty != message) {
				
					GameMsgController.BringInAlertScreen(string.Empty, message, MessageDialogType.Ok);
				}
		}
		
		// Clearing here allows a new submit after any handled reply, errors included.
		_isProcessingWebServiceRequest = false;
	}
	
	
	#region Gender/ Age - Selected and Deselected Events...
	
	/// <summary>
	/// There are only two gender panels, so a forward move always lands on the last one, and Next
	/// is disabled.
	/// </summary>
	private void GenderNextButtonSelected() {
		
		GenderPanelManager.MoveForward();
		
		GenderNextButton.SetState(DISABLED);
		GenderNextButton.controlIsEnabled = false;
			
		GenderPrevButton.controlIsEnabled = true;
		GenderPrevButton.SetState(NORMAL);
	}
	
	private void GenderPrevButtonSelected() {
	
		GenderPanelManager.MoveBack();
		
		GenderPrevButton.SetState(DISABLED);
		GenderPrevButton.controlIsEnabled = false;
		
		GenderNextButton.controlIsEnabled = true;
		GenderNextButton.SetState(NORMAL);
	}
	
	/// <summary>
	/// Prev is re-enabled after any forward move, but Next is disabled only when the Over40 panel
	/// is reached.
	/// </summary>
	private void AgeNextButtonSelected() {
		
		AgePanelManager.MoveForward();
		
		AgePrevButton.SetState(NORMAL);
		AgePrevButton.controlIsEnabled = true;
		
		if(AgePanelManager.CurrentPanel.index == (int)AgePanels.Over40) {
			
			AgeNextButton.SetState(DISABLED);
			AgeNextButton.controlIsEnabled = false;
		}
	}
	
	private void AgePrevButtonSelected() {
		
		AgePanelManager.MoveBack();
		
		AgeNextButton.SetState(NORMAL);
		AgeNextButton.controlIsEnabled = true;
		
		if(AgePanelManager.CurrentPanel.index == (int)AgePanels.Betw13to20) {
			
			AgePrevButton.SetState(DISABLED);
			AgePrevButton.controlIsEnabled = false;			
		}
	}
	
	private void UpdateProfileButtonSelected() {
		
		if(_isProcessingWebServiceRequest)
			return;
				
		string fullName 	= FullNameText.Text;
		string nickName 	= string.Empty;
		// The username comes from the read-only field, and PlayerData.UserName is not reassigned
		// below, so an update leaves it unchanged.
		string userName 	= UsernameDisabledText.Text;
		string email 		= EmailText.Text;
		string password 	= PasswordText.Text;
		string zipCode		= ZipCode.Text;
		string invalidEntry	= string.Empty;
		
		switch(GenderPanelManager.CurrentPanel.index) {
			
			case (int)GenderPanels.Male:
			
				_gender = Gender.Male;
				
					break;
			
			case (int)GenderPanels.Female:
			
				_gender = Gender.Female;
				
					break;
		}
		
		switch(AgePanelManager.CurrentPanel.index) {
			
			case (int)AgePanels.Betw13to20:
				
				_ageGroup = Age.Betw13to20;
				
					break;
				
			case (int)AgePanels.Betw21to30:
				
				_ageGroup = Age.Betw21to30;
				
					break;
				
			case (int)AgePanels.Betw31to40:
				
				_ageGroup = Age.Betw31to40;
				
					break;
				
			case (int)AgePanels.Over40:
				
				_ageGroup = Age.Over40;
				
					break;
		}
		
		if(string.IsNullOrEmpty(userName.Trim()) || string.IsNullOrEmpty(password.Trim()) || string.IsNullOrEmpty(fullName.Trim()) || string.IsNullOrEmpty(zipCode.Trim())) {
		
			invalidEntry = "Full Name/ Username/ Password/ Zip fields must not be empty.";
		}
		
		if(email.Trim() != string.Empty) {
			if(!DataValidator.IsEmail(email.Trim())) {
				
				invalidEntry = "Please enter a valid Email address.";
				
			}
		}

		if(string.Empty != invalidEntry) {
			
			GameMsgController.BringInAlertScreen(
				string.Empty, 
				invalidEntry, 
				MessageDialogType.Ok);
			
			return;
			
		}
		
		_isProcessingWebServiceRequest = true;
		
		_playerData.PlayerName 			= fullName;
		_playerData.NickName 			= nickName;
		_playerData.Email 				= email;
		_playerData.Password 			= password;
		_playerData.AllowCommunication	= SendUpdatesCheckBox.StateNum == 1 ? true : false;
		_playerData.Gender 				= _gender;
		_playerData.AgeGroup 			= _ageGroup;
		_playerData.ZipCode 			= zipCode;
		
		UpdatePlayerProfile(_playerData);
	}	
	
	public void UpdatePlayerProfile(PlayerData player) {
		
		WebServiceManager.UpdatePlayerProfile(player);
	}
	
	/// <summary>
	/// Opens the terms page through Application.OpenURL.
	/// </summary>
	private void TermsAndConditionsButtonSelected() {
		Application.OpenURL("http://www.racegame.example/Terms");
	}
		
	#endregion
}
