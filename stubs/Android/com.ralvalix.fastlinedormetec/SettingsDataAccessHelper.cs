// Stands in for the Java class com.ralvalix.fastlinedormetec.SettingsDataAccessHelper: the game settings (FLGameSettings).
namespace com.ralvalix.fastlinedormetec
{
	public class SettingsDataAccessHelper : JsonFileStore
	{
		public void saveGameSettings(string json) { Write("GameSettings", json); }

		public string getGameSettings()
		{
			return Read("GameSettings", "{\"masterVolume\":0.5,\"sfxVolume\":0.5,\"controlSensitivity\":0.5,\"isAutoAccelerationOn\":false,\"vfxSetting\":0,\"resetVehicleOnCollision\":false}");
		}
	}
}
