/*
 * Builds a sample PlayerData on Start and subscribes to the manager's WebServiceResponseObtained
 * event. The handler branches on ResponseType and on a null Response but takes no action in either
 * branch.
 */
using UnityEngine;

public class WebServiceTestCaller : MonoBehaviour 
{
	public WebServicesManager ServiceManager;
	
	private PlayerData playerData;
	// Use this for initialization
	void Start () 
	{
		playerData = new PlayerData();
		playerData.NickName = "Tester";
		playerData.PlayerName = "TestPlayer";
		playerData.Id = System.Guid.Empty;
		playerData.Email = "testplayer@mail.example";			
		
		// ServiceManager must be assigned before Start runs, or this subscription throws
		// NullReferenceException.
		ServiceManager.WebServiceResponseObtained += new WebServicesManager.WebServiceResponseObtainedDelegate(WebServicesManager_WebServiceResponseObtained);	
	}
	
	// Update is called once per frame
	void Update () 
	{		
	}
	
	private void WebServicesManager_WebServiceResponseObtained (object sender, WebServiceResponseEventArgs eventArgs)
	{				
		if (eventArgs.ResponseType == WebServiceResponseType.Success) 
		{
		} else 
		{
			if (eventArgs.Response != null) 
			{
			}			
		}
	}
}
