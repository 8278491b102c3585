/// <summary>
/// Status values for a purchase call: not called, in progress, or an outcome.
/// </summary>
public enum InAppPurchaseCallStatus
{
	NotCalled,
	InProgress,
	Success,
	Failed,
	TimedOut
}
