// Stands in for the Java class com.ralvalix.fastlinedormetec.InAppTransactionDataAccessHelper: the in-app transactions (FLInAppTransactionData) and how many are synced.
using System.Linq;
using System.Text.Json.Nodes;

namespace com.ralvalix.fastlinedormetec
{
	public class InAppTransactionDataAccessHelper : JsonFileStore
	{
		const string Table = "InAppTransactions";

		/// <summary>The transactions saved since the last sync.</summary>
		public string loadInAppTransactionsData()
		{
			int synced = int.Parse(Read("InAppTransactionsSynced", "0"));
			return new JsonArray(Rows(Table).Skip(synced).Select(row => row.DeepClone()).ToArray()).ToJsonString();
		}

		public void saveInAppTransaction(string json)
		{
			JsonArray rows = Rows(Table);
			rows.Add(JsonNode.Parse(json));
			Save(Table, rows);
		}

		public void updateLastSynchedTransaction() { Write("InAppTransactionsSynced", Rows(Table).Count.ToString()); }

		public bool transactionExistsInDb(string orderId) { return Rows(Table).Any(row => (string)row["orderIdentifier"] == orderId); }
	}
}
