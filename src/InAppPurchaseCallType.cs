/// <summary>
/// Kinds of purchase calls; only fetching available products is defined.
/// </summary>
public enum InAppPurchaseCallType
{
	GetAvailableInAppProducts
}
