/// <summary>
/// Handler signature taking a sender and InAppTransactionEventArgs for a completed transaction.
/// </summary>
public delegate void InAppProductTransactionCompletedEventHandler(object sender, InAppTransactionEventArgs args);
