/// <summary>
/// Handler signature taking the sender and a plain System.EventArgs.
/// </summary>
public delegate void GetPendingTransactionsCompletedEventHandler(object sender, System.EventArgs args);
