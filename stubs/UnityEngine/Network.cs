// Stand-in for Unity's legacy networking (Network, NetworkView, NetworkPlayer, RPC): one peer per process, TCP on 127.0.0.1, a JSON line per message.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

namespace UnityEngine
{
	public static class Network
	{
		sealed class Link
		{
			public TcpClient Tcp;
			public StreamWriter Out;
			public NetworkPlayer Player;
			public bool Closed;
			public Link(TcpClient tcp) { Tcp = tcp; Out = new StreamWriter(tcp.GetStream()) { AutoFlush = true }; }
		}

		/// <summary>What the reader threads hand to the frame loop: a message line; "open" (server: a client came), "fail", or null (the link ended).</summary>
		static readonly ConcurrentQueue<(Link link, string line)> inbox = new ConcurrentQueue<(Link, string)>();
		static readonly List<Link> clients = new List<Link>();
		static TcpListener listener;
		static Link server;

		public static bool isServer => peerType == NetworkPeerType.Server;
		public static NetworkPeerType peerType = NetworkPeerType.Disconnected;
		public static NetworkPlayer player;

		/// <summary>
		/// connections and useNat are ignored in this stub, so any number of clients may join, and
		/// only loopback connections are taken, unlike Unity, which limits incoming connections to
		/// the given count.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			Shutdown();
			try { listener = new TcpListener(IPAddress.Loopback, listenPort); listener.Start(); }
			catch (SocketException) { listener = null; return NetworkConnectionError.CreateSocketOrThreadFailure; }
			var l = listener;
			new Thread(() =>
			{
				try { for (;;) Read(new Link(l.AcceptTcpClient()), "open"); }
				catch (Exception) { }
			}) { IsBackground = true }.Start();
			peerType = NetworkPeerType.Server;
			player = new NetworkPlayer { ipAddress = "127.0.0.1", port = listenPort };
			inbox.Enqueue((null, "init"));
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string ip, int remotePort)
		{
			Shutdown();
			peerType = NetworkPeerType.Connecting;
			var tcp = new TcpClient();
			tcp.ConnectAsync(ip, remotePort).ContinueWith(t =>
			{
				if (t.IsFaulted) inbox.Enqueue((null, "fail"));
				else Read(server = new Link(tcp), null);
			});
			return NetworkConnectionError.NoError;
		}

		/// <summary>Reports the disconnect to this peer at once (Network.isServer still tells the old role), then closes every link.</summary>
		public static void Disconnect()
		{
			if (peerType == NetworkPeerType.Disconnected) return;
			Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
			Shutdown();
		}

		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			// sendDisconnectionNotification is ignored: the socket is just closed, so the client
			// always gets LostConnection, while Unity notifies it when the flag is true.
			foreach (var c in clients.Where(c => c.Player.Equals(target)).ToList()) Close(c);
		}

		/// <summary>
		/// Empty in this stub, which buffers no RPCs; Unity removes that player's buffered RPCs.
		/// </summary>
		public static void RemoveRPCs(NetworkPlayer player) { }

		/// <summary>Closes the listener and every link; queued messages of closed links are dropped.</summary>
		internal static void Shutdown()
		{
			listener?.Stop();
			listener = null;
			foreach (var c in clients.Append(server).Where(c => c != null).ToList()) Close(c);
			server = null;
			inbox.Clear();
			peerType = NetworkPeerType.Disconnected;
			player = default;
		}

		static void Close(Link c)
		{
			c.Closed = true;
			clients.Remove(c);
			c.Tcp.Close();
		}

		static void Read(Link c, string first)
		{
			c.Player = new NetworkPlayer { ipAddress = "127.0.0.1", port = ((IPEndPoint)c.Tcp.Client.RemoteEndPoint).Port };
			if (first != null) inbox.Enqueue((c, first));
			new Thread(() =>
			{
				try { var input = new StreamReader(c.Tcp.GetStream()); for (string line; (line = input.ReadLine()) != null;) inbox.Enqueue((c, line)); }
				catch (Exception) { }
				inbox.Enqueue((c, null));
			}) { IsBackground = true }.Start();
		}

		/// <summary>Runs in the frame loop: the engine callbacks and the RPCs that arrived, in arrival order.</summary>
		internal static void Deliver()
		{
			while (inbox.TryDequeue(out var m))
			{
				if (m.link?.Closed == true) continue;
				if (m.line == "init") Broadcast("OnServerInitialized");
				else if (m.line == "fail") { peerType = NetworkPeerType.Disconnected; Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed); }
				else if (m.line == "open")
				{
					clients.Add(m.link);
					Send(m.link, new Message { Method = "", Args = new object[] { m.link.Player.port } });
					Broadcast("OnPlayerConnected", m.link.Player);
				}
				else if (m.line is null && m.link == server) { Shutdown(); Broadcast("OnDisconnectedFromServer", NetworkDisconnection.LostConnection); }
				else if (m.line is null) { Close(m.link); Broadcast("OnPlayerDisconnected", m.link.Player); }
				else Receive(m.link, JsonSerializer.Deserialize<Message>(m.line));
			}
		}

		static void Receive(Link from, Message msg)
		{
			// Only whole numbers and strings come back from JSON here, while Unity RPCs also carry
			// float, Vector3, Quaternion and NetworkPlayer.
			var args = msg.Args.Select(a => a is JsonElement e ? e.ValueKind == JsonValueKind.Number ? (object)e.GetInt32() : e.GetString() : a).ToArray();
			if (msg.Method == "")
			{
				player = new NetworkPlayer { ipAddress = "127.0.0.1", port = (int)args[0] };
				peerType = NetworkPeerType.Client;
				Broadcast("OnConnectedToServer");
				return;
			}
			if (msg.Others && isServer) foreach (var c in clients.Where(c => c != from).ToList()) Send(c, msg);
			// The view is matched by object name, not by view ID as in Unity, and every
			// MonoBehaviour on it is called with or without the RPC attribute, which Unity
			// requires.
			var view = Runtime.objects.FirstOrDefault(o => o.live && o.name == msg.View && o.networkView);
			if (view) foreach (var b in view.components.OfType<MonoBehaviour>().ToList()) Runtime.Call(b, msg.Method, args);
		}

		internal static void Send(NetworkView view, string name, RPCMode mode, NetworkPlayer? target, object[] args)
		{
			var msg = new Message { View = view.name, Method = name, Others = mode == RPCMode.Others && target is null, Args = args };
			if (isServer && (target is NetworkPlayer p ? p.Equals(player) || p.Equals(default(NetworkPlayer)) : mode == RPCMode.Server))
				inbox.Enqueue((null, JsonSerializer.Serialize(msg)));
			else if (!isServer) { if (server != null) Send(server, msg); }
			else foreach (var c in clients.Where(c => target is null || c.Player.Equals(target.Value)).ToList()) Send(c, msg);
		}

		static void Send(Link c, Message msg)
		{
			try { c.Out.WriteLine(JsonSerializer.Serialize(msg)); }
			catch (Exception) { }
		}

		static void Broadcast(string method, params object[] args)
		{
			foreach (var b in Runtime.objects.Where(o => o.live).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
				if (b.live) Runtime.Call(b, method, args);
		}

		sealed class Message
		{
			public string View { get; set; }
			public string Method { get; set; }
			public bool Others { get; set; }
			public object[] Args { get; set; }
		}
	}

	public class NetworkView : Behaviour
	{
		public void RPC(string name, RPCMode mode, params object[] args) => Network.Send(this, name, mode, null, args);
		public void RPC(string name, NetworkPlayer target, params object[] args) => Network.Send(this, name, RPCMode.Server, target, args);
	}

	public struct NetworkPlayer
	{
		public string ipAddress;
		public int port;
	}

	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
	public enum NetworkConnectionError { NoError, CreateSocketOrThreadFailure, ConnectionFailed }
	public enum NetworkDisconnection { LostConnection, Disconnected }
	public enum RPCMode { Server, Others }
	public class RPC : Attribute { }
}
