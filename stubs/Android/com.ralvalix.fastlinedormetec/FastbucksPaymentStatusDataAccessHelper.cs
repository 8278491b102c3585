// Stands in for the Java class com.ralvalix.fastlinedormetec.FastbucksPaymentStatusDataAccessHelper: payment-in-progress flags per product (FLFastbucksPaymentStatus).
namespace com.ralvalix.fastlinedormetec
{
	public class FastbucksPaymentStatusDataAccessHelper : JsonFileStore
	{
		public string getFastbucksPaymentStatus() { return Read("FastbucksPaymentStatus", "[]"); }

		public void updateFastbucksPaymentStatusForProduct(string json) { Upsert("FastbucksPaymentStatus", "productIdentifier", json); }
	}
}
