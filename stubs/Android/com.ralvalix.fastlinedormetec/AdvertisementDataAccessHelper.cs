// Stands in for the Java class com.ralvalix.fastlinedormetec.AdvertisementDataAccessHelper: the advertisements (FLAdvertisement) and their images.
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace com.ralvalix.fastlinedormetec
{
	public class AdvertisementDataAccessHelper : JsonFileStore
	{
		const string Table = "Advertisements";

		public string getAllAdvertisements() { return Read(Table, "[]"); }

		/// <summary>The ads of that level that have an image and are within their active dates (dates that do not parse do not limit).</summary>
		public string getActiveAdvertisements(string gameLevel)
		{
			DateTime now = DateTime.Now, from, to;
			return Select(Table, ad => string.Equals((string)ad["gameLevel"], gameLevel, StringComparison.OrdinalIgnoreCase) && (string)ad["imageData"] != ""
				&& !(DateTime.TryParse((string)ad["activeFrom"], out from) && from > now) && !(DateTime.TryParse((string)ad["activeTo"], out to) && to < now));
		}

		public void updateAdvertisementDisplayTime(string jsonLongArray)
		{
			long[] ids = JsonSerializer.Deserialize<long[]>(jsonLongArray);
			Update(ad => ids.Contains((long)ad["advertisementId"]), "lastDisplayed", DateTime.Now.ToString("s"));
		}

		public void syncAdvertisements(string deletedIds, string expiredIds, string modified, string added)
		{
			long[] gone = JsonSerializer.Deserialize<long[]>(deletedIds).Concat(JsonSerializer.Deserialize<long[]>(expiredIds)).ToArray();
			JsonArray rows = Rows(Table);
			rows.RemoveAll(ad => gone.Contains((long)ad["advertisementId"]));
			foreach (JsonNode ad in JsonNode.Parse(modified).AsArray().Concat(JsonNode.Parse(added).AsArray()).ToList()) Upsert(rows, "advertisementId", ad.DeepClone());
			Save(Table, rows);
		}

		public string getIdsOfAdvertisementsWithoutImage()
		{
			return JsonSerializer.Serialize(Rows(Table).Where(ad => (string)ad["imageData"] == "").Select(ad => (long)ad["advertisementId"]));
		}

		public void updateImageForAdvertisement(long id, string base64) { Update(ad => (long)ad["advertisementId"] == id, "imageData", base64); }

		static void Update(Func<JsonNode, bool> match, string key, string value)
		{
			JsonArray rows = Rows(Table);
			foreach (JsonNode ad in rows.Where(match)) ad[key] = value;
			Save(Table, rows);
		}
	}
}
