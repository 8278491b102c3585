/*
 * Shows an on-screen test panel that drives BonjourHelper directly through Advertise, Stop Adv,
 * Browse and Stop Browse buttons and lists every discovered service with all its fields. It needs
 * a BonjourHelper in the scene when Start runs.
 */
using System.Collections;
using UnityEngine;

public class BonjourTester : MonoBehaviour
{
	private ArrayList _connectedServers;
	private BonjourHelper _bonjourHelper;
	
	// Use this for initialization
	void Start () 
	{
		_connectedServers = new ArrayList();
		
		_bonjourHelper = (BonjourHelper)FindObjectOfType(typeof(BonjourHelper));
		_bonjourHelper.ServiceDiscovered += new ServiceDiscoveredDelegate(ServiceDiscoveredHandler);
	}
	
	void OnGUI()
	{
		if (GUI.Button(new Rect(200, 100, 100, 50), "Advertise"))
		{
			// Advertises with fixed test values instead of game state.
			_bonjourHelper.StartAdvertisingService(NetworkHelper.GetLocalHostName() , 51681, "Country Road", 3);
		}
		if (GUI.Button(new Rect(350, 100, 100, 50), "Stop Adv"))
		{
			_bonjourHelper.StopAdvertisingService();
		}

		if (GUI.Button(new Rect(200, 200, 100, 50), "Browse"))
		{
			_bonjourHelper.StartBrowsingForService();
		}
		if (GUI.Button(new Rect(350, 200, 100, 50), "Stop Browse"))
		{
			_bonjourHelper.StopBrowsingForService();
		}
		
		int yPosition = 300;
		// Rows are 30 pixels apart from y = 300, so three services draw at 300, 330 and 360.
		for(int i =0; i < _connectedServers.Count; i++)
		{
			ServiceData serviceData = (ServiceData)_connectedServers[i];

			GUI.Label(new Rect(200, yPosition, 800, 30), serviceData.serviceId + " : " + serviceData.hostName + " : " + serviceData.ipAddress + " : " + serviceData.portNumber + " : " + serviceData.trackName + " : " + serviceData.maximumPlayers + " : " + serviceData.connectedPlayers);
			yPosition = yPosition + 30;
		}
	}
	
	/// <summary>
	/// Each discovery result replaces the list, so only the latest set is shown.
	/// </summary>
	void ServiceDiscoveredHandler(object sender, ServiceDiscoveredEventArgs eventArgs)
	{
		_connectedServers.Clear();
		_connectedServers.AddRange(eventArgs.ServiceList);
	}
}
