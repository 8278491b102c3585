/// <summary>
/// Handler signature taking the sender and a CanMakePaymentEventArgs.
/// </summary>
public delegate void CanMakePaymentsCompletedEventHandler(object sender, CanMakePaymentEventArgs args);
