// Stands in for the Java class com.ralvalix.cyrorixagracer.networkservices.NetworkHelper: the machine's name and network state.
using System;
using System.Net.NetworkInformation;

namespace com.ralvalix.cyrorixagracer.networkservices
{
	public class NetworkHelper
	{
		public string getLocalHostName() { return Environment.MachineName; }

		public bool isWiFiNetworkAvailable() { return NetworkInterface.GetIsNetworkAvailable(); }
	}
}
