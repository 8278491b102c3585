// Stands in for the Java class com.ralvalix.fastlinedormetec.CouponDataAccessHelper: the coupons (FLCouponData).
using System.Linq;
using System.Text.Json.Nodes;

namespace com.ralvalix.fastlinedormetec
{
	public class CouponDataAccessHelper : JsonFileStore
	{
		const string Table = "Coupons";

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
