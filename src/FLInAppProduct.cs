/// <summary>
/// Plain holder of product fields; the price is a double beside a separate locale string.
/// </summary>
public class FLInAppProduct
{
	public string ProductIdentifier;
	public string LocalizedTitle;
	public string LocalizedDescription;
	public string PriceLocale;
	public double Price;
}
