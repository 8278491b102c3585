// Stands in for the Java class com.ralvalix.fastlinedormetec.MessageDataAccessHelper: the player's messages (FLMessageData).
using System.Text.Json.Nodes;

namespace com.ralvalix.fastlinedormetec
{
	public class MessageDataAccessHelper : JsonFileStore
	{
		const string Table = "Messages";

		public string getMessages() { return Read(Table, "[]"); }

		public void saveMessages(string jsonArray)
		{
			JsonArray rows = Rows(Table);
			foreach (JsonNode message in JsonNode.Parse(jsonArray).AsArray()) Upsert(rows, "messageId", message.DeepClone());
			Save(Table, rows);
		}

		public void updateMessage(string json) { Upsert(Table, "messageId", json); }
	}
}
