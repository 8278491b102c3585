using System;

public delegate void CreditCardInformationSubmittedDelegate(object sender, CreditCardPurchaseEventArgs eventArgs);
