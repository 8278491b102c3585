// Stands in for the Java class com.dormetecllc.fastlinedormetec.networkservices.BonjourServiceHelper: service records as files in a temp folder, browsed once a second.
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;

namespace com.dormetecllc.fastlinedormetec.networkservices
{
	public class BonjourServiceHelper
	{
		static readonly string Folder = Path.Combine(Path.GetTempPath(), "fastline-bonjour");
		static readonly string Record = Path.Combine(Folder, Environment.ProcessId + ".json");
		static Timer _browser;
		static string _lastList;

		/// <summary>Publishes the game's ServiceData as this process's record.</summary>
		public void startAdvertisingService(string json)
		{
			Directory.CreateDirectory(Folder);
			Publish(json);
		}

		/// <summary>Changes only the TXT data: trackName, maximumPlayers, connectedPlayers.</summary>
		public void setServiceRecordData(string json)
		{
			if (!File.Exists(Record)) return;
			JsonNode record = JsonNode.Parse(File.ReadAllText(Record)), txt = JsonNode.Parse(json);
			foreach (string key in new[] { "trackName", "maximumPlayers", "connectedPlayers" }) record[key] = txt[key].DeepClone();
			Publish(record.ToJsonString());
		}

		public void stopAdvertisingService() { if (File.Exists(Record)) File.Delete(Record); }

		public void startBrowsingForService()
		{
			stopBrowsingForService();
			_lastList = null;
			_browser = new Timer(Browse, null, 0, 1000);
		}

		public void stopBrowsingForService()
		{
			_browser?.Dispose();
			_browser = null;
		}

		static void Publish(string json)
		{
			File.WriteAllText(Record + ".tmp", json);
			File.Move(Record + ".tmp", Record, true);
		}

		/// <summary>Sends the whole list to BonjourHelper.OnServiceDiscovered when it changes; records of ended processes are removed.</summary>
		static void Browse(object state)
		{
			JsonArray list = new JsonArray();
			foreach (string file in Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.json") : new string[0])
			{
				try
				{
					Process.GetProcessById(int.Parse(Path.GetFileNameWithoutExtension(file))).Dispose();
					JsonNode record = JsonNode.Parse(File.ReadAllText(file));
					record["hostName"] = Environment.MachineName;
					record["ipAddress"] = "127.0.0.1";
					list.Add(record);
				}
				catch (ArgumentException) { File.Delete(file); }
				catch (IOException) { }
			}
			string json = list.ToJsonString();
			if (json == _lastList) return;
			_lastList = json;
			Runtime.SendNativeMessage("BonjourHelper", "OnServiceDiscovered", json);
		}
	}
}
