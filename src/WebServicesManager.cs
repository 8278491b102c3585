/*
 * Sends SOAP requests to one service address and reports every result through the single
 * WebServiceResponseObtained event. Each public call records an operation name in
 * _calledServiceName, fills a text template loaded from Resources with encrypted or XML-escaped
 * values, adds headers, and wraps the UTF-8 bytes in WebServiceData. CallCoRoutine then starts two
 * coroutines side by side: ServiceRequest posts the data with WWW, and TimeOutCheck aborts it
 * after WebserviceRequestWaitingTime seconds. OnWebServiceResponseObtained parses the reply
 * according to the stored operation name and raises the event. The operation name, _www and
 * gotResponse are single fields, so a second call before the first completes overwrites them and
 * the earlier reply would be parsed as the later operation.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Web services manager.
/// Responsible for performing requests to the webservice
/// </summary>
public class WebServicesManager : MonoBehaviour {
	
	#region Declarations
	/// <summary>
	/// The web service URL.
	/// </summary>
	private string _webServiceUrl = "https://www.racing-game.example/Mobile/Services/GameService.asmx";
	
	private WebServiceData _webServiceData;
	
	/// <summary>
	/// The encoder.
	/// </summary>
	private UTF8Encoding _encoder = new UTF8Encoding();
	
	/// <summary>
	/// The web service request waiting time.
	/// </summary>
	public float WebserviceRequestWaitingTime = 20;

	/// <summary>
	/// WebServicesManager object
	/// </summary>
	public static WebServicesManager webServicesManager;

	/// <summary>
	/// The _www obj.
	/// </summary>
	private WWW _www;
	
	/// <summary>
	/// To Check whether webservice is responding or not after web call
	/// </summary>
	private bool gotResponse;
	
	/// <summary>
	/// The name of the _webservice service.
	/// </summary>
	private string _calledServiceName = string.Empty;

	/// <summary>
	/// To check whether the object is Persistent.
	/// </summary>
	public bool IsPersistent = false;

	#endregion
	
	#region Events
	
	/// <summary>
	/// Every operation reports through this one signature; subscribers must check
	/// eventArgs.Operation to tell replies apart.
	/// </summary>
	public delegate void WebServiceResponseObtainedDelegate(object sender, WebServiceResponseEventArgs eventArgs);
	
	/// <summary>
	/// Event delegate to report webservice response
	/// Used by UI Thread that spawned the request
	/// </summary>
	public event WebServiceResponseObtainedDelegate WebServiceResponseObtained;
	
	
	public delegate void WebServiceErrorOccuredDelegate(object sender, WebServiceResponseEventArgs eventArgs);
	
	#endregion
	
	
	#region Initialization

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		// IsPersistent is read only here, so it must be set before Start runs, typically in the
		// inspector.
		if(IsPersistent) {
			DontDestroyOnLoad(this);
		}
	}

	/// <summary>
	/// Update once per frame
	/// </summary>
	/// <returns>Void</returns>
	private void Update () 
	{
	}
	#endregion
	
	#region Public Methods
	
	/// <summary>
	/// Login the player
	/// </summary>
	/// <param name="username">User name</param>
	/// <param name="password">Password</param>
	/// <returns>Void</returns>
	public void AuthenticatePlayer(string username, string password) 
	{
		// The operation name is set before the request is sent because
		// OnWebServiceResponseObtained picks its parser from this field when the reply arrives.
		_calledServiceName = "LOGIN_PLAYER";
		AuthenticatePlayerWebRequest(username, password);
		
	}
	/// <summary>
	/// Authenticates player requests
	/// </summary>
	/// <param name="username">Username of player</param>
	/// <param name="password">Password of player</param>
	/// <returns>Void</returns>
	private void AuthenticatePlayerWebRequest(string username, string password)
	{
		// A fresh header table per request; AddCommonHeaders later adds the content type to this
		// same table.
		Hashtable headers = new Hashtable();
		string requestMessageBody = string.Empty;
		requestMessageBody = GetLoginPlayerSoapMessageBody(username, password);
		// A missing template makes the body empty, in which case nothing is sent and no response
		// event is ever raised for this call.
		if (requestMessageBody != string.Empty) 
		{
			// SOAPAction names the remote method; each request method sets its own value alongside
			// the matching template.
			headers["SOAPAction"] = "http://tempuri.org/AuthenticatePlayer";
			WebServiceData webServiceData = PrepareWebServiceRequestDataForWWW(_webServiceUrl, requestMessageBody, headers);
			CallCoRoutine(webServiceData);
		}
	}
	/// <summary>
	/// Player registration
	/// </summary>
	/// <param name="playerData">Player data</param>
	/// <param name="password">Password</param>
	/// <returns>Void</returns>
	public void RegisterPlayer(PlayerData playerData, string password) 
	{
		_calledServiceName = "REGISTER_PLAYER";
		RegistrationWebRequest(playerData, password);
	}
	/// <summary>
	/// Sending registration web request.
	/// </summary>
	/// <param name="playerData">User Data</param>
	/// <param name="password">The player password.</param>
	/// <returns>Void</returns>
	private void RegistrationWebRequest(PlayerData playerData, string password)
	{
		Hashtable headers = new Hashtable();
		string requestMessageBody = string.Empty;
		requestMessageBody = GetRegisterPlayerSoapMessageBody(playerData, password);
		if (requestMessageBody != string.Empty) 
		{
			headers["SOAPAction"] = "http://tempuri.org/RegisterPlayer";
			WebServiceData webServiceData = PrepareWebServiceRequestDataForWWW(_webServiceUrl, requestMessageBody, headers);
			CallCoRoutine(webServiceData);
		}
	}
	/// <summary>
	/// Gets the registration body.
	/// </summary>
	/// <returns>The registration body.</returns>
	/// <param name="playerData">Player data.</param>
	/// <param name="password">Password.</param>
	private string GetRegisterPlayerSoapMessageBody(PlayerData playerData, string password)
	{
		// Each placeholder is replaced in place. Credentials go through Encryption.Encrypt, while
		// free text goes through SecurityElement.Escape, which escapes <, >, &, quote and
		// apostrophe so the values cannot break the XML.
		string registerPlayerFileContents = LoadTextResource("RegistrationTemplate");
		registerPlayerFileContents = registerPlayerFileContents.Replace("{#[USER_NAME]#}", Encryption.Encrypt(playerData.UserName));
		registerPlayerFileContents = registerPlayerFileContents.Replace("{#[PLAYER_NAME]#}", SecurityElement.Escape(playerData.PlayerName));
		registerPlayerFileContents = registerPlayerFileContents.Replace("{#[USER_EMAIL]#}", SecurityElement.Escape(playerData.Email));
		registerPlayerFileContents = registerPlayerFileContents.Replace("{#[USER_PASSWORD]#}", Encryption.Encrypt(password));
		registerPlayerFileContents = registerPlayerFileContents.Replace("{#[USER_GENDER]#}", playerData.Gender.ToString());
		// The age group is sent as its underlying integer, whereas the gender is sent as its enum
		// member name.
		registerPlayerFileContents = registerPlayerFileContents.Replace("{#[AGE_GROUP]#}", ((int)playerData.AgeGroup).ToString());
		registerPlayerFileContents = registerPlayerFileContents.Replace("{#[ZIP_CODE]#}", SecurityElement.Escape(playerData.ZipCode));
		// Boolean.ToString gives "True" or "False", so it is lowercased to the "true"/"false" form
		// XML booleans use.
		registerPlayerFileContents = registerPlayerFileContents.Replace("{#[ALLOW_COMMUNICATION]#}", playerData.AllowCommunication.ToString().ToLower());
		return registerPlayerFileContents;
	}
	/// <summary>
	/// Update player profile
	/// </summary>
	/// <param name="playerData">Player data</param>
	/// <returns>Void</returns>
	public void UpdatePlayerProfile(PlayerData playerData) 
	{
		_calledServiceName = "UPDATE_PLAYER";
		UpdateProfileWebRequest(playerData);
	}
	/// <summary>
	/// Profique update web request
	/// </summary>
	/// <param name="playerData">Player data</param>
	/// <returns>Void</returns>
	private void UpdateProfileWebRequest(PlayerData playerData)
	{
		Hashtable headers = new Hashtable();
		string requestMessageBody = string.Empty;
		requestMessageBody = GetUpdateProfileSoapMessageBody(playerData);
		if (requestMessageBody != string.Empty) 
		{
			headers["SOAPAction"] = "http://tempuri.org/EditPlayer";
			WebServiceData webServiceData = PrepareWebServiceRequestDataForWWW(_webServiceUrl, requestMessageBody, headers);
			CallCoRoutine(webServiceData);
		}
	}
	
	/// <summary>
	/// Get the leader board
	/// </summary>
	/// <param name="resultLimit">Number of records the result should include</param>
	/// <returns>Void</returns>
	public void GetLeaderBoard(PlayerData playerData, int resultLimit) 
	{
		_calledServiceName = "GET_LEADERBOARD";
		// The result limit is passed through unchanged and appears as plain text in the request
		// body.
		GetLeaderBoardWebRequest(playerData, resultLimit);
	}
	/// <summary>
	/// Gets the leader board web request.
	/// </summary>
	/// <param name="playerData">Player data.</param>
	/// <param name="resultLimit">Result limit.</param>
	private void GetLeaderBoardWebRequest(PlayerData playerData, int resultLimit)
	{
		Hashtable headers = new Hashtable();
		string requestMessageBody = string.Empty;
		requestMessageBody = GetLeaderBoardSoapMessageBody(playerData, resultLimit);
		if (requestMessageBody != string.Empty) 
		{
			headers["SOAPAction"] = "http://tempuri.org/GetLeaderBoard";
			WebServiceData webServiceData = PrepareWebServiceRequestDataForWWW(_webServiceUrl, requestMessageBody, headers);
			CallCoRoutine(webServiceData);
		}
	}
	
	/// <summary>
	/// Get all the messages to display on home screen
	/// </summary>
	/// <returns>Void</returns>
	public void GetAllMessages() 
	{
		_calledServiceName = "GET_ALL_MESSAGES";
		GetAllMessagesWebRequest();
	}
	/// <summary>
	/// Gets all messages web request.
	/// </summary>
	/// <returns>The all messages web request.</returns>
	private void GetAllMessagesWebRequest()
	{
		Hashtable headers = new Hashtable();
		string requestMessageBody = string.Empty;
		requestMessageBody = GetAllMessagesSoapMessageBody();
		if (requestMessageBody != string.Empty) 
		{
			headers["SOAPAction"] = "http://tempuri.org/GetAllMessages";
			WebServiceData webServiceData = PrepareWebServiceRequestDataForWWW(_webServiceUrl, requestMessageBody, headers);
			CallCoRoutine(webServiceData);
		}
	}
	/// <summary>
	/// Post player scores to web service
	/// </summary>
	/// <param name="playerData">Player data</param>
	/// <returns>Void</returns>
	public void PostScores(PlayerData playerData) 
	{
		_calledServiceName = "POST_SCORE";
		// Both the player id and the points are encrypted when the body is built.
		PostScoresWebRequest(playerData);
	}
	/// <summary>
	/// Posts the scores web request.
	/// </summary>
	/// <param name="playerData">Player data.</param>
	private void PostScoresWebRequest(PlayerData playerData)
	{
		Hashtable headers = new Hashtable();
		string requestMessageBody = string.Empty;
		requestMessageBody = GetPostScoreSoapMessageBody(playerData);
		if (requestMessageBody != string.Empty) 
		{
			headers["SOAPAction"] = "http://tempuri.org/PostScore";
			WebServiceData webServiceData = PrepareWebServiceRequestDataForWWW(_webServiceUrl, requestMessageBody, headers);
			CallCoRoutine(webServiceData);
		}
	}
	
	/// <summary>
	/// Synchronize the given in app transaction data with the server
	/// </summary>
	/// <param name="inAppTransactions">Array of in app transactions data</param>
	/// <param name="playerId">Player Id</param>
	/// <returns>Void</returns>
	public void UpdateInAppTransactionsForSync(InAppTransactionData[] inAppTransactions, Guid playerId)
	{
		_calledServiceName = "SYNC_TRANSACTIONS";
		// The transaction array is expanded into one repeated fragment per transaction when the
		// body is built.
		UpdateInAppTransactionsForSyncReq(inAppTransactions, playerId);
	}
	/// <summary>
	/// Updates the in app transactions for sync req.
	/// </summary>
	/// <param name="inAppTransactions">In app transactions.</param>
	/// <param name="playerId">Player identifier.</param>
	private void UpdateInAppTransactionsForSyncReq(InAppTransactionData[] inAppTransactions, Guid playerId)
	{
		Hashtable headers = new Hashtable();
		string requestMessageBody = string.Empty;
		requestMessageBody = GetInAppTransactionsSoapMessageBody(inAppTransactions, playerId);
		if (requestMessageBody != string.Empty) 
		{
			headers["SOAPAction"] = "http://tempuri.org/AndroidInAppTransaction";
			WebServiceData webServiceData = PrepareWebServiceRequestDataForWWW(_webServiceUrl, requestMessageBody, headers);
			CallCoRoutine(webServiceData);
		}
	}
	/// <summary>
	/// Returns the credit points/ fastbucks for the player
	/// </summary>
	/// <param name="playerId">Player Id</param>
	/// <returns>Void</returns>
	public void GetCreditPoints(Guid playerId)
	{
		_calledServiceName = "GET_CREDIT_POINTS";
		// The reply is parsed into a long and delivered as the event's Response.
		GetCreditPointsWebRequest(playerId);
	}
	/// <summary>
	/// Gets the credit points web request.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	private void GetCreditPointsWebRequest(Guid playerId)
	{
		Hashtable headers = new Hashtable();
		string requestMessageBody = string.Empty;
		requestMessageBody = GetCreditPointsSoapMessageBody(playerId);
		if (requestMessageBody != string.Empty) 
		{
			headers["SOAPAction"] = "http://tempuri.org/GetCreditPoints";
			WebServiceData webServiceData = PrepareWebServiceRequestDataForWWW(_webServiceUrl, requestMessageBody, headers);
			CallCoRoutine(webServiceData);
		}
	}
	/// <summary>
	/// Notifies the credit points.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	/// <param name="points">Points.</param>
	public void NotifyCreditPoints(Guid playerId, long points)
	{
		_calledServiceName = "NOTIFY_CREDIT_POINTS";
		NotifyCreditPointsWebRequest(playerId, points);
	}
	/// <summary>
	/// Notifies the credit points web request.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	/// <param name="points">Points.</param>
	private void NotifyCreditPointsWebRequest(Guid playerId, long points)
	{
		Hashtable headers = new Hashtable();
		string requestMessageBody = string.Empty;
		requestMessageBody = NotifyCreditPointsSoapMessageBody(playerId, points);
		if (requestMessageBody != string.Empty) 
		{
			headers["SOAPAction"] = "http://tempuri.org/NotifyCreditPoints";
			WebServiceData webServiceData = PrepareWebServiceRequestDataForWWW(_webServiceUrl, requestMessageBody, headers);
			CallCoRoutine(webServiceData);
		}
	}

	/// <summary>
	/// Retrieves the active advertisements.
	/// </summary>
	/// <param name="existingAdvertisementIds">Existing advertisement identifiers.</param>
	/// <param name="existingAdvertisementTimestamps">Existing advertisement timestamps.</param>
	public void GetActiveAdvertisements(long[] existingAdvertisementIds, string[] existingAdvertisementTimestamps)
	{
		_calledServiceName = "GET_ACTIVE_ADVERTISEMENTS";
		// The two arrays must be the same length and in matching order, since each is expanded
		// into its own list of fragments.
		GetActiveAdvertisementsWebRequest(existingAdvertisementIds, existingAdvertisementTimestamps);
	}
	/// <summary>
	/// Gets the active advertisements web request.
	/// </summary>
	/// <param name="existingAdvertisementIds">Existing advertisement identifiers.</param>
	/// <param name="existingAdvertisementTimestamps">Existing advertisement timestamps.</param>
	private void GetActiveAdvertisementsWebRequest(long[] existingAdvertisementIds, string[] existingAdvertisementTimestamps)
	{
		Hashtable headers = new Hashtable();
		string requestMessageBody = string.Empty;
		requestMessageBody = GetActiveAdvertisementsSoapMessageBody(existingAdvertisementIds, existingAdvertisementTimestamps);
		if (requestMessageBody != string.Empty) 
		{
			headers["SOAPAction"] = "http://tempuri.org/GetActiveAdvertisements";
			WebServiceData webServiceData = PrepareWebServiceRequestDataForWWW(_webServiceUrl, requestMessageBody, headers);
			CallCoRoutine(webServiceData);
		}
	}
	/// <summary>
	/// Gets the advertisement image by identifier.
	/// </summary>
	/// <param name="advertisementId">Advertisement identifier.</param>
	public void GetAdvertisementImageById(long advertisementId)
	{
		_calledServiceName = "GET_ADVERTISEMENT_IMAGE";
		// The image reply is parsed into an AdvertisementImageResult and delivered as the event's
		// Response.
		GetAdvertisementImageByIdWebRequest(advertisementId);
	}
	/// <summary>
	/// Gets the advertisement image by identifier web request.
	/// </summary>
	/// <param name="advertisementId">Advertisement identifier.</param>
	private void GetAdvertisementImageByIdWebRequest(long advertisementId)
	{
		Hashtable headers = new Hashtable();
		string requestMessageBody = string.Empty;
		requestMessageBody = GetAdvertisementImageByIdSoapMessageBody(advertisementId);
		if (requestMessageBody != string.Empty) 
		{
			headers["SOAPAction"] = "http://tempuri.org/GetActiveAdvertisementImageByID";
			WebServiceData webServiceData = PrepareWebServiceRequestDataForWWW(_webServiceUrl, requestMessageBody, headers);
			CallCoRoutine(webServiceData);
		}
	}
	#endregion
	
	#region Webservice calling methods - WWW
	/// <summary>
	/// Prepares the web service data for request using WWW
	/// </summary>
	/// <param name="url">WebServices URL</param>
	/// <param name="soapMessage">SOAP message</param>
	private WebServiceData PrepareWebServiceRequestDataForWWW(string url, string soapMessage, Hashtable headers)
	{
		// The caller's header table is modified directly, so the content type is added to it
		// before the request is built.
		AddCommonHeaders(headers);
		// The body is encoded as UTF-8 to match the charset declared in the Content-Type header.
		byte[] requestData = _encoder.GetBytes(soapMessage);
		return new WebServiceData(url,requestData,headers);
	}
	/// <summary>
	/// Calls Web Service Request Co routine. Asynchronous method calls
	/// </summary>
	/// <param name="webServiceData">Web service request data</param>
	public void CallCoRoutine(WebServiceData webServiceData)
	{
		// Both coroutines are started by name, because Unity's StopCoroutine(string) can only stop
		// coroutines started that way; the request and the timer then race, and whichever finishes
		// first decides the reported outcome.
		StartCoroutine ("ServiceRequest", webServiceData);	
		StartCoroutine("TimeOutCheck");
	}
	/// <summary>
	/// Performs the webservice request using WWW
	/// adds parameters passed in hashatble as headers to webservice request
	/// </summary>
	/// <param name="webServiceData">Web service request data</param>
	/// <returns>Void</returns>
	private IEnumerator ServiceRequest(WebServiceData webServiceData)
	{
		// Reset for every request so TimeOutCheck reflects only this request.
		gotResponse = false;
		_www = new WWW(webServiceData.ServiceUrl,webServiceData.RawData,webServiceData.Headers);
		// Suspends this coroutine until WWW finishes downloading or fails.
		yield return _www;
		
		if(_www != null) {
			gotResponse = true;
			if (_www.error != null)
			{
				// An error whose text equals this cancellation message raises no event at all, so
				// listeners hear nothing for that request.
				if (_www.error != "WWW request was cancelled") {
					OnWebServiceResponseObtained(_www.error, WebServiceResponseType.Failure);
				}
			}
			else
			{
				// The raw SOAP response text is handed on to be parsed according to the stored
				// operation name.
				OnWebServiceResponseObtained(_www.text, WebServiceResponseType.Success);
			}
		}
		else {
			OnWebServiceResponseObtained("Service not available", WebServiceResponseType.Failure);
		}
	}
	
	/// <summary>
	/// Check coroutine to timeout
	/// </summary>
	/// <returns>Void</returns>
	private IEnumerator TimeOutCheck()
	{
		// WaitForSeconds runs on scaled time, so a Time.timeScale of 0 pauses the timeout as well.
		yield return new WaitForSeconds (WebserviceRequestWaitingTime);
		// If no reply has arrived after the wait, with the default of 20 seconds, the request
		// coroutine is stopped, its WWW disposed, and a TimeOut result reported instead.
		if(!gotResponse) {
			StopCoroutine("ServiceRequest");
			_www.Dispose();
			OnWebServiceResponseObtained("timeout",WebServiceResponseType.TimeOut);
		}
	}
	
	#endregion
	
	#region Event Methods
	
	/// <summary>
	/// Raise event when Web service responds
	/// </summary>
	/// <returns>Void</returns>
	public void OnWebServiceResponseObtained(string webServiceResponseString, WebServiceResponseType responseType) 
	{	
		// Event execution arguments
		WebServiceResponseEventArgs eventArguments = new WebServiceResponseEventArgs();
		// This is the most recently requested operation, not necessarily the one that produced
		// this reply.
		eventArguments.Operation = _calledServiceName;
		eventArguments.ResponseType = responseType;
		
		long fastBucks = 0;
		bool isNotified = false;
		// responseCode stays -1 for failure, for timeout and for any operation name not listed
		// below; the final cast then replaces the NotSet value assigned next with
		// (OperationResponseCode)(-1).
		int responseCode = -1;
		eventArguments.ResponseCode = OperationResponseCode.NotSet;
		switch(responseType) {
			case WebServiceResponseType.Success:
				// Each case parses with the matching SoapXmlParser method, and Response is filled
				// only when the parser reports code 0; otherwise listeners get just the code.
				switch(_calledServiceName) {
					case "REGISTER_PLAYER":
						PlayerData player = SoapXmlParser.ParseRegistrationResponse(webServiceResponseString, out responseCode);
						if (responseCode == 0) {
							// Success
							eventArguments.Response = player;
						}
						break;
					case "UPDATE_PLAYER":
						// Edit-profile, post-score and transaction-sync replies carry no payload;
						// only their response code is reported.
						SoapXmlParser.ParseEditProfileResponse(webServiceResponseString, out responseCode);
						break;
					case "LOGIN_PLAYER":
						PlayerData authenticatedPlayer = SoapXmlParser.ParseAuthenticatePlayerResponse(webServiceResponseString, out responseCode);
						if (responseCode == 0) {
							// Success
							eventArguments.Response = authenticatedPlayer;
						}
						break;
					case "GET_LEADERBOARD":
						LeaderboardData leaderboardData = SoapXmlParser.ParseGetLeaderBoardResponse(webServiceResponseString, out responseCode);
						if (responseCode == 0) {
							// Success
							eventArguments.Response = leaderboardData;
						}
						break;
					case "GET_ALL_MESSAGES":
						MessageData[] allMessages = new MessageData[0];
						allMessages = SoapXmlParser.ParseGetAllMessagesResponse(webServiceResponseString, out responseCode);
						if (responseCode == 0) {
							// Success
							eventArguments.Response = allMessages;
						}
						break;
					case "POST_SCORE":
						SoapXmlParser.ParsePostScoreResponse(webServiceResponseString, out responseCode);
						break;
					case "SYNC_TRANSACTIONS":
						SoapXmlParser.ParseInAppTransactionsSyncResponse(webServiceResponseString, out responseCode);
						break;
					case "GET_CREDIT_POINTS":
						fastBucks = SoapXmlParser.ParseGetCreditPointsResponse(webServiceResponseString, out responseCode);
						if (responseCode == 0) {
							// Success
							eventArguments.Response = fastBucks;
						}
						break;
					case "NOTIFY_CREDIT_POINTS":
						isNotified = SoapXmlParser.ParseNotifyCreditPointsResponse(webServiceResponseString, out responseCode);
						if (responseCode == 0) {
							// Success
							eventArguments.Response = isNotified;
						}
						break;
					case "GET_ACTIVE_ADVERTISEMENTS":
						AdvertisementResult advertisementResult = null;
						advertisementResult = SoapXmlParser.ParseGetActiveAdvertisementsResponse(webServiceResponseString, out responseCode);
						if (responseCode == 0) {
							// Success
							eventArguments.Response = advertisementResult;
						}
						break;
					case "GET_ADVERTISEMENT_IMAGE":
						AdvertisementImageResult advertisementImageResult = null;
						advertisementImageResult = SoapXmlParser.ParseGetActiveAdvertisementImageResponse(webServiceResponseString, out responseCode);
						if (responseCode == 0) {
							// Success
							eventArguments.Response = advertisementImageResult;
						}
						break;
				}
			break;
			case WebServiceResponseType.Failure:
				// Failure and timeout carry no payload; the error or "timeout" text passed in is
				// not forwarded.
				eventArguments.ResponseType = WebServiceResponseType.Failure;
				eventArguments.Response = null;
			break;
			case WebServiceResponseType.TimeOut:
				eventArguments.ResponseType = WebServiceResponseType.TimeOut;
				eventArguments.Response = null;
			break;		
		}
		// Any integer is accepted by the enum cast, including codes the enum does not define.
		eventArguments.ResponseCode = (OperationResponseCode)responseCode;
		// Without subscribers the event is null and the result is simply dropped.
		if (WebServiceResponseObtained != null)
		{
			WebServiceResponseObtained(this, eventArguments);
		}
		
		// The timer is stopped after a reply so a finished request is not reported a second time
		// as a timeout.
		StopCoroutine("TimeOutCheck");
	}
	/// <summary>
	/// Raise an event when error occured
	/// <param name="errorMessage">Error Message</param>
	/// </summary>
	public void OnErrorOccurred(string errorMessage, WebServiceResponseType responseType)
	{
		// The error text is sent both as an Exception and as the Response, and ResponseCode is
		// left at its default.
		WebServiceResponseEventArgs eventArguments = new WebServiceResponseEventArgs();
		eventArguments.Exception = new Exception(errorMessage);
		
		// Set the failure as response type
		eventArguments.ResponseType = responseType;
		eventArguments.Response = errorMessage;
		eventArguments.Operation = _calledServiceName;
		
		if (WebServiceResponseObtained != null)
		{
			WebServiceResponseObtained(this, eventArguments);
		}
	}
	#endregion
	
	#region Private Methods
	
	/// <summary>
	/// Adds the common headers to every service request
	/// </summary>
	/// <param name="headers">Adds common headers</param>
	/// <returns>Void</returns>
	private void AddCommonHeaders(Hashtable headers)
	{
		// The charset declared here must match the UTF-8 encoding used for the body bytes.
		headers["Content-Type"]  = "text/xml; charset=utf-8";
		headers["Proxy-Connection"] = "Keep-Alive";
	}
	/// <summary>
	/// Returns the SOAP message body requied to login the player
	/// </summary>
	/// <param name="userName">Email ID of the player</param>
	/// <param name="password">Password of the player</param>
	/// <returns>SOAP message body containing the login information</returns>
	private string GetLoginPlayerSoapMessageBody(string userName, string password)
	{
		string loginPlayerFileContents = LoadTextResource("LoginTemplate");
		// Both the user name and the password are encrypted before insertion, so neither appears
		// as plain text in the body.
		loginPlayerFileContents = loginPlayerFileContents.Replace("{#[USER_NAME]#}", Encryption.Encrypt(userName));
		loginPlayerFileContents = loginPlayerFileContents.Replace("{#[USER_PASSWORD]#}", Encryption.Encrypt(password));
		
		return loginPlayerFileContents;
	}

	/// <summary>
	/// Returns SOAP message body containing player information
	/// </summary>
	/// <param name="playerData">Player Data</param>
	/// <returns>SOAP message body containing player profile information</returns>
	private string GetUpdateProfileSoapMessageBody(PlayerData playerData)
	{
		string updateProfileFileContents = LoadTextResource("UpdateProfileTemplate");		
		// The player's Guid is turned into its string form and then encrypted, as in the other
		// player-keyed templates.
		updateProfileFileContents = updateProfileFileContents.Replace("{#[PLAYER_ID]#}", Encryption.Encrypt(playerData.Id.ToString()));
		updateProfileFileContents = updateProfileFileContents.Replace("{#[USER_NAME]#}", Encryption.Encrypt(playerData.UserName));
		updateProfileFileContents = updateProfileFileContents.Replace("{#[PLAYER_NAME]#}", SecurityElement.Escape(playerData.PlayerName));
		updateProfileFileContents = updateProfileFileContents.Replace("{#[USER_EMAIL]#}", SecurityElement.Escape(playerData.Email));
		updateProfileFileContents = updateProfileFileContents.Replace("{#[USER_PASSWORD]#}", Encryption.Encrypt(playerData.Password));
		updateProfileFileContents = updateProfileFileContents.Replace("{#[USER_GENDER]#}", playerData.Gender.ToString());
		updateProfileFileContents = updateProfileFileContents.Replace("{#[AGE_GROUP]#}", ((int)playerData.AgeGroup).ToString());
		updateProfileFileContents = updateProfileFileContents.Replace("{#[ZIP_CODE]#}", SecurityElement.Escape(playerData.ZipCode));
		updateProfileFileContents = updateProfileFileContents.Replace("{#[ALLOW_COMMUNICATION]#}", playerData.AllowCommunication.ToString().ToLower());
		
		return updateProfileFileContents;
	}

	/// <summary>
	/// Returns SOAP message body containing information to retrieve scoreboard information
	/// </summary>
	/// <param name="playerData">Player Data</param>
	/// <param name="resultLimit">Result Limit</param>
	/// <returns>SOAP message body containing information to retrieve scoreboard information</returns>
	private string GetLeaderBoardSoapMessageBody(PlayerData playerData, int resultLimit)
	{
		string getLeaderBoardFileContents = LoadTextResource("GetLeaderBoardTemplate");		
		getLeaderBoardFileContents = getLeaderBoardFileContents.Replace("{#[PLAYER_GUID]#}", Encryption.Encrypt(playerData.Id.ToString()));
		// The result limit is the only value left unencrypted in this body.
		getLeaderBoardFileContents = getLeaderBoardFileContents.Replace("{#[RESULT_LIMIT]#}", resultLimit.ToString());
		
		return getLeaderBoardFileContents;
	}

	/// <summary>
	/// Returns the SOAP message body to retrieve all messages
	/// </summary>
	/// <returns>SOAP message body to retrieve all messages</returns>
	private string GetAllMessagesSoapMessageBody()
	{
		// The template has no placeholders, so it is sent exactly as loaded.
		string getAllMessagesFileContents = LoadTextResource("GetAllMessagesTemplate");	
		
		return getAllMessagesFileContents;
	}
	
	/// <summary>
	/// Returns SOAP message body containing player post score information
	/// </summary>
	/// <param name="playerData">Player Data</param>
	/// <returns>SOAP message body containing player post score information</returns>
	private string GetPostScoreSoapMessageBody(PlayerData playerData)
	{
		string postScoreFileContents = LoadTextResource("PostScoreTemplate");
		postScoreFileContents = postScoreFileContents.Replace("{#[PLAYER_GUID]#}", Encryption.Encrypt(playerData.Id.ToString()));
		// Points are converted to text and encrypted, so the server receives an encrypted string
		// rather than a number.
		postScoreFileContents = postScoreFileContents.Replace("{#[PLAYER_POINTS]#}", Encryption.Encrypt(playerData.Points.ToString()));
		
		return postScoreFileContents;
	}
	
	/// <summary>
	/// Returns SOAP message body containing player id to retrieve credit points
	/// </summary>
	/// <param name="playerId">Player Data</param>
	/// <returns>SOAP message body containing player id to retrieve credit points</returns>
	private string GetCreditPointsSoapMessageBody(Guid playerId)
	{
		string getCreditPointsFileContents = LoadTextResource("GetCreditPointsTemplate");		
		getCreditPointsFileContents = getCreditPointsFileContents.Replace("{#[PLAYER_GUID]#}", Encryption.Encrypt(playerId.ToString()));
		
		return getCreditPointsFileContents;
	}
	/// <summary>
	/// Returns SOAP message body containing player id and credit points information to notify credit points
	/// </summary>
	/// <param name="playerId">Player Data</param>
	/// <param name="creditPoints">The fastbucks/credit points.</param>
	/// <returns>SOAP message body containing player id and credit points information to notify credit points</returns>
	private string NotifyCreditPointsSoapMessageBody(Guid playerId, long creditPoints)
	{
		string notifyCreditPointsFileContents = LoadTextResource("NotifyCreditPointsTemplate");		
		notifyCreditPointsFileContents = notifyCreditPointsFileContents.Replace("{#[PLAYER_GUID]#}", Encryption.Encrypt(playerId.ToString()));
		notifyCreditPointsFileContents = notifyCreditPointsFileContents.Replace("{#[CREDIT_POINTS]#}", Encryption.Encrypt(creditPoints.ToString()));
		return notifyCreditPointsFileContents;
	}
	/// <summary>
	/// Gets the active advertisements soap message body.
	/// </summary>
	/// <returns>The active advertisements soap message body.</returns>
	/// <param name="existingAdvIds">Existing advertisement identifiers.</param>
	/// <param name="existingAdvTimestamps">Existing advertisement timestamps.</param>
	private string GetActiveAdvertisementsSoapMessageBody(long[] existingAdvIds, string[] existingAdvTimestamps)
	{
		// Two repeated fragments are built and placed into the outer template; ids [5, 9] become
		// two copies of the id fragment holding 5 then 9, and the timestamps are expanded the same
		// way. Empty arrays replace both placeholders with empty strings.
		string getActiveAdvFileContents = LoadTextResource("GetActiveAdvertisementsTemplate");
		
		string tempIntTemplate = LoadTextResource("ExistingAdvertisementIdsTemplate");
		string allIdTemplate = string.Empty;
		for (int counter = 0; counter < existingAdvIds.Length; counter++) {
			string idTemplate = tempIntTemplate;
			idTemplate = idTemplate.Replace("{#[ADVERTISEMENT_ID]#}", existingAdvIds[counter].ToString());
			
			allIdTemplate += idTemplate;
		}
		getActiveAdvFileContents = getActiveAdvFileContents.Replace("{#[EXISTING_ADV_IDS]#}", allIdTemplate);
		
		string tempStrTemplate = LoadTextResource("ExistingAdvertisementTimestampTemplate");
		string allStrTemplate = string.Empty;
		for (int counter = 0; counter < existingAdvTimestamps.Length; counter++) {
			string timestampTemplate = tempStrTemplate;
			// Timestamps are inserted exactly as stored, with no escaping or encryption.
			timestampTemplate = timestampTemplate.Replace("{#[LAST_MODIFIED]#}", existingAdvTimestamps[counter]);
			
			allStrTemplate += timestampTemplate;
		}
		getActiveAdvFileContents = getActiveAdvFileContents.Replace("{#[EXISTING_ADV_TIMESTAMPS]#}", allStrTemplate);
		
		return getActiveAdvFileContents;
	}
	/// <summary>
	/// Gets the advertisement image by identifier soap message body.
	/// </summary>
	/// <returns>The advertisement image by identifier soap message body.</returns>
	/// <param name="advertisementId">Advertisement identifier.</param>
	private string GetAdvertisementImageByIdSoapMessageBody(long advertisementId)
	{
		string getActiveAdvImageFileContents = LoadTextResource("GetAdvertisementImageByIdTemplate");
		
		// The advertisement id is inserted as plain text, not encrypted.
		getActiveAdvImageFileContents = getActiveAdvImageFileContents.Replace("{#[EXISTING_ADV_ID]#}", advertisementId.ToString());
		
		return getActiveAdvImageFileContents;
	}	
	/// <summary>
	/// Gets the in app transactions SOA p message body.
	/// </summary>
	/// <returns>The in app transactions SOA p message body.</returns>
	/// <param name="inAppTransactions">In app transactions.</param>
	/// <param name="playerId">Player identifier.</param>
	private string GetInAppTransactionsSoapMessageBody(InAppTransactionData[] inAppTransactions, Guid playerId)
	{
		string androidInAppFileContents = LoadTextResource("AndroidInAppSyncTemplate");
		
		string iapTransactionTemplate = LoadTextResource("AndroidInAppTransactionsTemplate");
		string allTransactionsTemplate = string.Empty;
		// Each transaction's five fields are inserted as plain text, one fragment per transaction,
		// concatenated in array order.
		for (int counter = 0; counter < inAppTransactions.Length; counter++) {
			string singleTransactionTemplate = iapTransactionTemplate;
			singleTransactionTemplate = singleTransactionTemplate.Replace("{#[ORDER_ID]#}", inAppTransactions[counter].OrderIdentifier.ToString());
			singleTransactionTemplate = singleTransactionTemplate.Replace("{#[PRODUCT_ID]#}", inAppTransactions[counter].ProductIdentifier.ToString());
			singleTransactionTemplate = singleTransactionTemplate.Replace("{#[PURCHASE_TIME]#}", inAppTransactions[counter].PurchaseTime.ToString());
			singleTransactionTemplate = singleTransactionTemplate.Replace("{#[PURCHASE_STATE]#}", inAppTransactions[counter].PurchaseState.ToString());
			singleTransactionTemplate = singleTransactionTemplate.Replace("{#[DEVELOPER_PAYLOAD]#}", inAppTransactions[counter].DeveloperPayload.ToString());
			
			allTransactionsTemplate += singleTransactionTemplate;
		}
		// Only the player id is encrypted; the transaction fields stay readable.
		androidInAppFileContents = androidInAppFileContents.Replace("{#[PLAYER_ID]#}", Encryption.Encrypt(playerId.ToString()));
		androidInAppFileContents = androidInAppFileContents.Replace("{#[ANDROID_TRANSACTIONS]#}", allTransactionsTemplate);
		
		return androidInAppFileContents;
	}
	/// <summary>
	/// Loads the text resource.
	/// </summary>
	/// <returns>The text resource.</returns>
	/// <param name="fileName">File name.</param>
	public static string LoadTextResource(string fileName)
	{
		// Resources.Load looks up the name inside a Resources folder without a file extension; the
		// as-cast gives null both when the asset is missing and when it is not a TextAsset.
		TextAsset textFile = Resources.Load(fileName) as TextAsset;

		if (null != textFile)
		{
			return textFile.text;
		}
		else
		{
			// Callers treat an empty result as a missing template and skip sending the request.
			return string.Empty;
		}
	}
	#endregion
	/// <summary>
	/// Stops both coroutines without raising any response event, so listeners receive nothing for
	/// the request that was in flight.
	/// </summary>
	public void KillServiceRequest () {
		StopCoroutine("ServiceRequest");
		StopCoroutine("TimeOutCheck");
	}
}

	/// <summary>
	/// Carries the address, encoded body and header table for one request from
	/// PrepareWebServiceRequestDataForWWW to ServiceRequest; the public fields and the properties
	/// share the same storage.
	/// </summary>
	public class WebServiceData
	{
		public string _serviceUrl;
		public byte[] _rawData;
		public Hashtable _headers;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="WebServiceData"/> class.
		/// </summary>
		/// <param name="serviceUrl">Service URL.</param>
		/// <param name="rawData">Raw data.</param>
		/// <param name="headers">Headers.</param>
		public WebServiceData (string serviceUrl, byte[] rawData, Hashtable headers)
		{
			// Values are assigned through the properties, which write straight to the public
			// fields.
			ServiceUrl = serviceUrl;
			RawData = rawData;
			Headers = headers;
		}
		
		/// <summary>
		/// Gets or sets the headers.
		/// </summary>
		/// <value>The headers.</value>
		public Hashtable Headers
		{
			get { return _headers; }
			set { _headers = value; }
		}
		/// <summary>
		/// Gets or sets the raw data.
		/// </summary>
		/// <value>The raw data.</value>
		public byte[] RawData
		{
			get { return _rawData; }
			set { _rawData = value; }
		}
		/// <summary>
		/// Gets or sets the service URL.
		/// </summary>
		/// <value>The service URL.</value>
		public string ServiceUrl
		{
			get { return _serviceUrl; }
			set { _serviceUrl = value; }
		}
	}
