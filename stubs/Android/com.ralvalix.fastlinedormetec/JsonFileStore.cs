// Stands in for the on-device database behind the Java *DataAccessHelper classes: one JSON file per table in Application.persistentDataPath.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

namespace com.ralvalix.fastlinedormetec
{
	public class JsonFileStore
	{
		protected static string Read(string table, string firstRun)
		{
			string path = Path.Combine(Application.persistentDataPath, table + ".json");
			return File.Exists(path) ? File.ReadAllText(path) : firstRun;
		}

		protected static void Write(string table, string json)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(Path.Combine(Application.persistentDataPath, table + ".json"), json);
		}

		protected static JsonArray Rows(string table) { return JsonNode.Parse(Read(table, "[]")).AsArray(); }

		protected static void Save(string table, JsonArray rows) { Write(table, rows.ToJsonString()); }

		protected static string Select(string table, Func<JsonNode, bool> keep)
		{
			return new JsonArray(Rows(table).Where(keep).Select(row => row.DeepClone()).ToArray()).ToJsonString();
		}

		/// <summary>Replaces the row whose key equals the new row's, else adds it.</summary>
		protected static void Upsert(JsonArray rows, string key, JsonNode row)
		{
			int i = rows.ToList().FindIndex(r => r[key].ToJsonString() == row[key].ToJsonString());
			if (i < 0) rows.Add(row); else rows[i] = row;
		}

		protected static void Upsert(string table, string key, string json)
		{
			JsonArray rows = Rows(table);
			Upsert(rows, key, JsonNode.Parse(json));
			Save(table, rows);
		}
	}
}
