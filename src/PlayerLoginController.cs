/*
 * Drives the login screen. It animates the screen in and out, checks that both credential fields
 * are filled, sends them to WebServicesManager, and turns the LOGIN_PLAYER reply into either a
 * PlayerAuthenticated event or an alert. PlayerData must be set before a login attempt, because
 * the entered credentials are written into it. _isProcessingWebServiceRequest blocks repeat
 * submissions until a reply is handled. _isScreenActive makes the reply handler ignore responses
 * while the screen is not fully shown. Each dismissal raises ScreenDismissed with the From/To
 * screens set just before it.
 */
using UnityEngine;
using System.Collections;

public class PlayerLoginController : MonoBehaviour
{
	private const string ERROR_CONNECTING_TO_SERVER = "Error connecting to server.";
	private const string UNABLE_TO_CONNECT_TO_SERVER = "Unable to connect to server.";
	private const string AUTHENTICATION_FAILED = "Authentication failed.";

	public event ScreenDismissedDelegate ScreenDismissed;

	public event PlayerAuthenticatedDelegate PlayerAuthenticated;
	
	public event SignupClickedDelegate SignupClicked;
	
	public GameObject LoginScreen;
	public UITextField EmailText;
	public UITextField PasswordText;
	public UIButton LoginButton;
	public UIButton RegisterButton;

	public WebServicesManager WebServiceManager;
	public GameMessageController GameMsgController;
	
	private PlayerData _playerData;
	private ScreenNavigationEventArgs _screenNavEventArgs;
	
	/// <summary>
	/// Set when a login request is sent. It is cleared by the next reply handled while the screen
	/// is active, or when the screen is brought in again.
	/// </summary>
	private bool _isProcessingWebServiceRequest;

	/// <summary>
	/// True only from the end of the in-animation until dismissal begins.
	/// </summary>
	private bool _isScreenActive;
	
	/// <summary>
	/// The _player data that is retrieved from the Persistent Store is assigned to this property
	/// at the initialization of the screen. The UserName and Password info are also used for 
	/// authenticating the player with the web service.
	/// </summary>
	public PlayerData PlayerData {
		get {
			return _playerData;
		}
		set {
			_playerData = value;
		}
	}

	// Use this for initialization
	void Start () {
		_screenNavEventArgs = new ScreenNavigationEventArgs ();
		// Subscribes once for the controller's lifetime. The handler itself filters replies by
		// screen state and operation name.
		WebServiceManager.WebServiceResponseObtained += new WebServicesManager.WebServiceResponseObtainedDelegate (WebServicesManager_WebServiceResponseObtained);
		_isScreenActive = false;
	}

	private void OnScreenDismissed (ScreenNavigationEventArgs eventArgs)
	{
		// Any request still running is cancelled before listeners learn that the screen has
		// closed.
		WebServiceManager.KillServiceRequest ();
	
		if (ScreenDismissed != null) {
			ScreenDismissed (this, eventArgs);
		}
	}

	private void OnPlayerAuthenticated (PlayerLoginEventArgs eventArgs)
	{
		if (PlayerAuthenticated != null) {
			PlayerAuthenticated (this, eventArgs);
		}
	}
	
	private void OnSignupClicked (System.EventArgs eventArgs)
	{
		if (SignupClicked != null) {
			SignupClicked (this, eventArgs);
		}
	}

	/// <summary>
	/// Coroutine that calls the method to activate the Authentication Screen
	/// </summary>
	public void BringInLoginScreen ()
	{
		StartCoroutine ("BringInLoginScreenHelper");
	}

	IEnumerator BringInLoginScreenHelper ()
	{		
		_isProcessingWebServiceRequest = false;

		//Show the Login Screen
		LoginScreen.SetActiveRecursively (true);
		iTweenEvent.GetEvent (LoginScreen, "LoginScreenInAnim").Play ();

		// The fields are cleared, and input is accepted, only after a one-second wait that lets
		// the in-animation finish.
		yield return new WaitForSeconds (1f);
		EmailText.Clear ();
		PasswordText.Clear ();
		
		_isScreenActive = true;
	}
	
	public void DismissLoginScreen ()
	{
		_isScreenActive = false;
		StartCoroutine ("DismissLogin");
	}
	
	IEnumerator DismissLogin ()
	{
		iTweenEvent.GetEvent (LoginScreen, "LoginScreenOutAnim").Play ();

		//Yield for the animation to complete and then set it inactive
		yield return new WaitForSeconds (1f);
		LoginScreen.SetActiveRecursively (false);
		
		// Listeners receive the From/To screens set by whichever action started the dismissal.
		OnScreenDismissed (_screenNavEventArgs);
	}
	
	public void AuthenticatePlayer (PlayerData player)
	{
		WebServiceManager.AuthenticatePlayer (player.UserName, player.Password);
	}

	private void CloseButtonSelected ()
	{
		_screenNavEventArgs.FromScreen = ScreenItem.Login;
		_screenNavEventArgs.ToScreen = ScreenItem.MainMenu;
		DismissLoginScreen ();
	}

	private void LoginButtonSelected ()
	{
		if (!_isProcessingWebServiceRequest) {
			string email = EmailText.Text;
			string password = PasswordText.Text;

			//validate the provided info
			string alertMessage = string.Empty;
			// Trim makes fields that hold only spaces count as empty, but the untrimmed text is
			// what gets sent.
			if (string.IsNullOrEmpty (email.Trim ()) || string.IsNullOrEmpty (password.Trim ())) {
				alertMessage = "Username/Password fields must not be empty.";
			}

			if (alertMessage != string.Empty) {
				GameMsgController.BringInAlertScreen (string.Empty, alertMessage, MessageDialogType.Ok);
			} else {
				_isProcessingWebServiceRequest = true;
				_playerData.UserName = email;
				_playerData.Password = password;
				AuthenticatePlayer (_playerData);
			}
		}
	}
	
	private void RegisterButtonSelected ()
	{
		_screenNavEventArgs.FromScreen = ScreenItem.Login;
		_screenNavEventArgs.ToScreen = ScreenItem.Register;
		DismissLoginScreen ();
		// The dismissal coroutine has only started at this point, so SignupClicked fires before
		// ScreenDismissed.
		OnSignupClicked (new System.EventArgs());
	}

	private void WebServicesManager_WebServiceResponseObtained (object sender, WebServiceResponseEventArgs eventArgs)
	{
		if (!_isScreenActive) {
			return;
		}

		if ("LOGIN_PLAYER" == eventArgs.Operation) {
			string message = string.Empty;

			switch (eventArgs.ResponseType) {
			case WebServiceResponseType.Success:
				switch (eventArgs.ResponseCode) {
				case OperationResponseCode.OperationSuccess: {
					_screenNavEventArgs.FromScreen = ScreenItem.Login;
					_screenNavEventArgs.ToScreen = ScreenItem.LeaderBoard;

					DismissLoginScreen ();

					PlayerLoginEventArgs args = new PlayerLoginEventArgs ();
					// On success the reply object must be a PlayerData, otherwise this cast
					// throws.
					args.Player = (PlayerData)eventArgs.Response;
					OnPlayerAuthenticated (args);
					break;
				}
				// Any other success code leaves the message empty, so no alert appears and the
				// screen stays open.
				case OperationResponseCode.InvalidMailId:
					message = AUTHENTICATION_FAILED;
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

			if (string.Empty != message) {
				GameMsgController.BringInAlertScreen (string.Empty, message, MessageDialogType.Ok);
			}
		}
		
		// Reached for every reply while the screen is active, including other operations, so the
		// login button is re-enabled after any handled reply.
		_isProcessingWebServiceRequest = false;
	}
}
