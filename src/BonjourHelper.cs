/*
 * Bridges network service advertising and discovery to a Java helper on Android. Outgoing calls
 * build a ServiceData record with string fields, serialise it to JSON with LitJson and call the
 * Java method by name on a new AndroidJavaObject. Results come back through the public
 * string-argument On... methods, which turn them into C# events. Those events only fire while a
 * handler is attached.
 */
using UnityEngine;

public class BonjourHelper : MonoBehaviour 
{
	public event ServiceDiscoveredDelegate ServiceDiscovered;
	public event AdvertisingServiceFailedDelegate AdvertisingServiceFailed;
	public event BrowsingForServiceFailedDelegate BrowsingForServiceFailed;
	
	void Awake ()
	{
		DontDestroyOnLoad(this);
	}
	
	public void StartAdvertisingService (string serviceName, int port, string trackName, int maxPlayers)
	{	
		ServiceData serviceData = new ServiceData();
		serviceData.serviceId = serviceName;
		serviceData.hostName = string.Empty;
		serviceData.ipAddress = string.Empty;
		serviceData.portNumber = port.ToString();
		serviceData.trackName = trackName;
		serviceData.maximumPlayers = maxPlayers.ToString();
		// The connected count starts at one when advertising begins.
		serviceData.connectedPlayers = "1";

		string serviceDataJSon = LitJson.JsonMapper.ToJson(serviceData);
		
		// A new Java helper object is created on every call; no Java instance is kept on the C#
		// side.
		AndroidJavaObject androidBonjourServiceHelper = new AndroidJavaObject ( "com.dormetecllc.fastlinedormetec.networkservices.BonjourServiceHelper");
		androidBonjourServiceHelper.Call("startAdvertisingService", serviceDataJSon);
	}
	
	/// <summary>
	/// Only track and player counts change; id, host, address and port are sent empty.
	/// </summary>
	public void SetServiceRecordData (string trackName, int maxPlayers, int playersCount)
	{	
		ServiceData serviceData = new ServiceData();
		serviceData.serviceId = string.Empty;
		serviceData.hostName = string.Empty;
		serviceData.ipAddress = string.Empty;
		serviceData.portNumber = string.Empty;
		serviceData.trackName = trackName;
		serviceData.maximumPlayers = maxPlayers.ToString();
		serviceData.connectedPlayers = playersCount.ToString();

		string serviceDataJSon = LitJson.JsonMapper.ToJson(serviceData);
		
		AndroidJavaObject androidBonjourServiceHelper = new AndroidJavaObject ( "com.dormetecllc.fastlinedormetec.networkservices.BonjourServiceHelper");
		androidBonjourServiceHelper.Call("setServiceRecordData", serviceDataJSon);
	}
	
	public void StopAdvertisingService ()
	{
		AndroidJavaObject androidBonjourServiceHelper = new AndroidJavaObject ( "com.dormetecllc.fastlinedormetec.networkservices.BonjourServiceHelper");
		androidBonjourServiceHelper.Call("stopAdvertisingService");
	}
	
	public void StartBrowsingForService ()
	{
		AndroidJavaObject androidBonjourServiceHelper = new AndroidJavaObject ( "com.dormetecllc.fastlinedormetec.networkservices.BonjourServiceHelper");
		androidBonjourServiceHelper.Call("startBrowsingForService");
	}

	public void StopBrowsingForService ()
	{
		AndroidJavaObject androidBonjourServiceHelper = new AndroidJavaObject ( "com.dormetecllc.fastlinedormetec.networkservices.BonjourServiceHelper");
		androidBonjourServiceHelper.Call("stopBrowsingForService");
	}
	
	/// <summary>
	/// The JSON array is parsed only when someone is subscribed, and each call delivers the whole
	/// discovered list.
	/// </summary>
	public void OnServiceDiscovered (string serviceListJSon)
	{
		if (ServiceDiscovered != null)
		{
			ServiceData[] serviceList = LitJson.JsonMapper.ToObject<ServiceData[]>(serviceListJSon);
				
			ServiceDiscoveredEventArgs eventArgs = new ServiceDiscoveredEventArgs();
			eventArgs.ServiceList = serviceList;

			ServiceDiscovered(this, eventArgs);
		}
	}
	
	public void OnAdvertisingServiceFailed (string errorMessage)
	{
	
		// The native error text is forwarded unchanged in ServiceFailedEventArgs.
		if (AdvertisingServiceFailed != null)
		{
			ServiceFailedEventArgs eventArgs = new ServiceFailedEventArgs();
			eventArgs.ErrorMessage = errorMessage;
			
			AdvertisingServiceFailed(this, eventArgs);
		}
	}
	
	public void OnBrowsingForServiceFailed (string errorMessage)
	{
		
		if (BrowsingForServiceFailed != null)
		{
			ServiceFailedEventArgs eventArgs = new ServiceFailedEventArgs();
			eventArgs.ErrorMessage = errorMessage;
			
			BrowsingForServiceFailed(this, eventArgs);
		}
	}
}
