// Stands in for the Java class com.ralvalix.fastlinedormetec.CouponDataAccessHelper: the coupons (FLCouponData), on first run those of coupons.json.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace com.ralvalix.fastlinedormetec
{
	public class CouponDataAccessHelper : JsonFileStore
	{
		const string Table = "Coupons";

		public CouponDataAccessHelper()
		{
			if (Read(Table, null) == null)
				Save(Table, JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "coupons.json")), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsArray());
		}

		public string getUnclaimedCouponsCount() { return Rows(Table).Count(row => !(bool)row["couponClaimed"]).ToString(); }

		public string getUnclaimedCoupons() { return Select(Table, row => !(bool)row["couponClaimed"]); }

		/// <summary>Claims the first unclaimed coupon with that code.</summary>
		public void claimCouponWithCode(string code)
		{
			JsonArray rows = Rows(Table);
			JsonNode coupon = rows.FirstOrDefault(row => (string)row["couponCode"] == code && !(bool)row["couponClaimed"]);
			if (coupon != null) coupon["couponClaimed"] = true;
			Save(Table, rows);
		}
	}
}
