// Stand-in for Unity's legacy networking API (Network, NetworkView, NetworkPlayer, RPC); data only, no transport yet.
using System;

namespace UnityEngine
{
	public static class Network
	{
		public static bool isServer => peerType == NetworkPeerType.Server;
		public static NetworkPeerType peerType = NetworkPeerType.Disconnected;
		public static NetworkPlayer player;
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) { peerType = NetworkPeerType.Server; return NetworkConnectionError.NoError; }
		public static NetworkConnectionError Connect(string ip, int remotePort) { peerType = NetworkPeerType.Connecting; return NetworkConnectionError.NoError; }
		public static void Disconnect() => peerType = NetworkPeerType.Disconnected;
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) { }
		public static void RemoveRPCs(NetworkPlayer player) { }
	}

	public class NetworkView : Behaviour
	{
		public void RPC(string name, RPCMode mode, params object[] args) { }
		public void RPC(string name, NetworkPlayer target, params object[] args) { }
	}

	public struct NetworkPlayer
	{
		public string ipAddress;
		public int port;
	}

	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
	public enum NetworkConnectionError { NoError }
	public enum NetworkDisconnection { LostConnection, Disconnected }
	public enum RPCMode { Server, Others }
	public class RPC : Attribute { }
}
