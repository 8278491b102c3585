// Stands in for the Java class com.ralvalix.fastlinedormetec.PlayerDataAccessHelper: the player (FLPlayerData) and the e-mail prompt flag.
using System.Text.Json.Nodes;

namespace com.ralvalix.fastlinedormetec
{
	public class PlayerDataAccessHelper : JsonFileStore
	{
		public void savePlayerData(string json) { Write("PlayerData", json); }

		public string getPlayerData()
		{
			return Read("PlayerData", "{\"playerId\":\"\",\"playerName\":\"\",\"nickName\":\"\",\"email\":\"\",\"allowCommunication\":false,\"points\":0,\"fastbucks\":0.0,"
				+ "\"speedBoostPowerupCount\":0,\"stickyWheelsPowerupCount\":0,\"superStrengthPowerupCount\":0,\"pointDoublerPowerupCount\":0,\"unlockedVehicles\":\"4\",\"purchasedVehicles\":\"4\","
				+ "\"currentVehicle\":4,\"currentVehicleColor\":1,\"lastSyncedPoints\":0,\"ageGroup\":0,\"gender\":0,\"zipCode\":\"\",\"currentCameraView\":0,\"lastInAppTransactionDate\":\"\",\"userName\":\"\",\"password\":\"\"}");
		}

		/// <summary>A registered player without an e-mail who has not been prompted yet (the prompt points to Edit Profile, which only registered players have).</summary>
		public bool isUserNeedsToProvideEmail()
		{
			JsonNode player = JsonNode.Parse(getPlayerData());
			return !string.IsNullOrEmpty((string)player["playerId"]) && string.IsNullOrWhiteSpace((string)player["email"]) && !bool.Parse(Read("PromptedForEmail", "false"));
		}

		public void setPromptedForEmailInDb(bool prompted) { Write("PromptedForEmail", prompted ? "true" : "false"); }
	}
}
