/*
 * Keeps the locally stored advertisements in step with the server and downloads their missing
 * images. On Start it finds a WebServicesManager on this object or its children, subscribes to its
 * response event, and sends the id and last-modified stamp of every stored advertisement. When the
 * active-advertisements reply arrives, PersistenceManager applies the changes and the ids of
 * advertisements without an image are queued in _advertisementIdList. Images are then fetched one
 * at a time: each image reply, good or failed, removes its id and requests the next head of the
 * queue, so the head is always the id being fetched.
 */
using UnityEngine;
using System;
using System.Collections;

public class AdvertisementManager : MonoBehaviour 
{
	// Errors
	private const string ERROR_CONNECTING_TO_SERVER = "Error connecting to server.";
	private const string UNABLE_TO_CONNECT_TO_SERVER = "Unable to connect to server.";
	private const string ERROR_RESPONSE_CODE_NOT_SET = "Error response code not set.";
	
	/// <summary>
	/// The web service manager.
	/// </summary>
	private WebServicesManager _webServiceManager = null;

	/// <summary>
	/// The advertisement identifier list.
	/// </summary>
	private ArrayList _advertisementIdList = new ArrayList();

	#region Initialization
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		// GetComponentInChildren also searches this GameObject itself; if none is found the cast
		// yields null and the subscription below throws, so the component must exist before Start
		// runs.
		_webServiceManager = (WebServicesManager)this.gameObject.GetComponentInChildren(typeof(WebServicesManager));
		// The same WebServicesManager reports every operation it performs through this one event,
		// which is why the handler filters by operation name.
		_webServiceManager.WebServiceResponseObtained += new WebServicesManager.WebServiceResponseObtainedDelegate(WebServicesManager_WebServiceResponseObtained);
		GetAdvertisementsFromServer();
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake() 
	{
		// Keeps this manager alive across scene loads so a queue of image downloads started in one
		// scene keeps running in the next.
		DontDestroyOnLoad(this);
	}
	#endregion

	#region Webservice Functions
	/// <summary>
	/// Gets the advertisements from server.
	/// </summary>
	public void GetAdvertisementsFromServer()
	{
		Advertisement[] advertisementArray = new Advertisement[0];
		advertisementArray = GetAllAdvertisements();
		
		// Two parallel arrays are built where index i in both describes the same advertisement;
		// for stored ids 5 and 9 this gives [5, 9] and their two timestamps in the same order.
		long[] advertisementIdArray = new long[advertisementArray.Length];
		string[] lastModifiedArray = new string[advertisementArray.Length];
		for (int counter = 0; counter < advertisementArray.Length; counter++) {
			advertisementIdArray[counter] = advertisementArray[counter].AdvertisementId;
			lastModifiedArray[counter] = advertisementArray[counter].LastModified;
		}
		// Nothing is returned here; the reply arrives later through
		// WebServicesManager_WebServiceResponseObtained.
		_webServiceManager.GetActiveAdvertisements(advertisementIdArray, lastModifiedArray);
	}
	/// <summary>
	/// WEs the services manager_ web service response obtained.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="eventArgs">Event arguments.</param>
	private void WebServicesManager_WebServiceResponseObtained (object sender, WebServiceResponseEventArgs eventArgs)
	{
		string errorMessage = string.Empty;
		// Replies for login, scores, messages and other operations also reach this handler and are
		// ignored.
		if ("GET_ACTIVE_ADVERTISEMENTS" == eventArgs.Operation || "GET_ADVERTISEMENT_IMAGE" == eventArgs.Operation) {
			switch(eventArgs.ResponseType){
				case WebServiceResponseType.Success:
				// Only the success and NotSet codes are handled; any other code leaves
				// errorMessage empty.
				switch(eventArgs.ResponseCode){
					case OperationResponseCode.OperationSuccess:
						if ("GET_ACTIVE_ADVERTISEMENTS" == eventArgs.Operation) {
							AdvertisementResult advertisementResult = (AdvertisementResult)eventArgs.Response;
							// WebServicesManager sets Response only when its parser reports code
							// 0, so a null result is possible and skips the sync.
							if (null != advertisementResult) {
								// Sync advertisements
								SyncAdvertisements(advertisementResult);
							}
						}
						else if ("GET_ADVERTISEMENT_IMAGE" == eventArgs.Operation) {
							// A null image result is passed on unchanged; UpdateAdvertisementImage
							// then stores nothing and simply requests the current head again.
							AdvertisementImageResult advertisementImageResult = (AdvertisementImageResult)eventArgs.Response;
							// Update advertisement image
							UpdateAdvertisementImage(advertisementImageResult);
						}
						
						break;
					case OperationResponseCode.NotSet:
						errorMessage = ERROR_RESPONSE_CODE_NOT_SET;
						break;
				}
				break;
				case WebServiceResponseType.Failure:
				errorMessage = ERROR_CONNECTING_TO_SERVER;
				break;
				case WebServiceResponseType.TimeOut:
				errorMessage = UNABLE_TO_CONNECT_TO_SERVER;
				break;
			}
			// On failure, timeout or an unset code for an image request, the head id is dropped
			// and the next one requested so one bad image does not stall the queue; with queue [4,
			// 7, 12] and a timeout on 4, the queue becomes [7, 12] and 7 is requested.
			if ("GET_ADVERTISEMENT_IMAGE" == eventArgs.Operation && errorMessage != string.Empty) {
				_advertisementIdList.RemoveAt(0);
				UpdateAdvertisementImage(null);
			}
		}
	}
	/// <summary>
	/// Syncs the advertisements.
	/// </summary>
	/// <param name="advertisementResult">Advertisement result.</param>
	private void SyncAdvertisements(AdvertisementResult advertisementResult)
	{
		// Local deletions, expirations, modifications and additions from the server reply are
		// applied to the local store before the missing-image query, so newly added advertisements
		// are included in it.
		PersistenceManager.SyncAdvertisements(advertisementResult.LocalDeletedAdvertisementIds, 
		                                      advertisementResult.LocalExpiredAdvertisementIds, 
		                                      advertisementResult.ModifiedAdvertisements, 
		                                      advertisementResult.AddedAdvertisements);
		
		long[] advertisementIdArray  = new long[0];
		// The ids are appended after any ids still queued; ArrayList.Add does not check for an id
		// already present.
		advertisementIdArray = PersistenceManager.GetIdsOfAdvertisementsWithoutImage();
		if (advertisementIdArray.Length > 0) {
			for (int counter = 0; counter < advertisementIdArray.Length; counter++) {
				_advertisementIdList.Add(advertisementIdArray[counter]);
			}
		}
		// Passing null stores nothing and only starts the download loop by requesting the head of
		// the queue, if any.
		UpdateAdvertisementImage(null);
	}
	/// <summary>
	/// Updates the advertisement image.
	/// </summary>
	/// <param name="advertisementImageResult">Advertisement image result.</param>
	private void UpdateAdvertisementImage(AdvertisementImageResult advertisementImageResult)
	{
		if (null != advertisementImageResult) {
			string base64ImageString = string.Empty;
			// An empty byte array stores nothing, yet the id is still removed below, so that
			// advertisement stays without an image until a later sync queues it again.
			if (advertisementImageResult.ImageData.Length > 0) {
				base64ImageString = Convert.ToBase64String(advertisementImageResult.ImageData);
			}
			if (base64ImageString != string.Empty) {
				PersistenceManager.UpdateImageForAdvertisement(advertisementImageResult.AdvertisementId, base64ImageString);
			}
			// Remove the uploaded advertisement id from the list
			_advertisementIdList.Remove(advertisementImageResult.AdvertisementId);
		}
		// Check whether any advertisement exists in the list
		if (_advertisementIdList.Count > 0) {
			// Only one image request is outstanding at a time; the next one is issued from the
			// reply handler. The unboxing cast holds because only long values are ever added to
			// the list.
			_webServiceManager.GetAdvertisementImageById((long)_advertisementIdList[0]);
		}
	}
	#endregion

	#region Data Retrieval Functions
	/// <summary>
	/// Gets all advertisements.
	/// </summary>
	/// <returns>The all advertisements.</returns>
	private Advertisement[] GetAllAdvertisements()
	{
		return PersistenceManager.GetAllAdvertisements();
	}
	/// <summary>
	/// Gets the active advertisements.
	/// </summary>
	/// <returns>The active advertisements.</returns>
	/// <param name="gameLevel">Gets all advertisements which are active for the provided game level.</param>
	public Advertisement[] GetActiveAdvertisements(GameLevel gameLevel)
	{
		// The level is matched by its enum name, for example a member named Level1 is looked up as
		// the string "Level1".
		return PersistenceManager.GetActiveAdvertisements(gameLevel.ToString());
	}
	/// <summary>
	/// Updates the advertisement display time.
	/// </summary>
	/// <param name="advertisementIds">Advertisement identifiers.</param>
	public void UpdateAdvertisementDisplayTime(long[] advertisementIds)
	{
		PersistenceManager.UpdateAdvertisementDisplayTime(advertisementIds);
	}
	#endregion
}
