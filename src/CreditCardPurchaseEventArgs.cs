/*
 * Carries a card purchase request to handlers: the card details, the product identifier and
 * IsDataProvided. Nothing here ties the flag to CardDetails, so a handler must check both.
 */
using System;

using UnityEngine;

public class CreditCardPurchaseEventArgs : EventArgs
{
	#region Private Variables
	private CreditCardDetails _cardDetails;
	private bool _isDataProvided;
	private string	_productIdentifier;
	#endregion
	
	#region Properties
	
	public CreditCardDetails CardDetails
	{
		get { return this._cardDetails; }
		set { this._cardDetails = value; }
	}
	
	public bool IsDataProvided
	{
		get {return this._isDataProvided; }
		set { this._isDataProvided = value; }
	}
	
	public string ProductIdentifier
	{
		get { return this._productIdentifier; }
		set { this._productIdentifier = value; }
	}
	#endregion
}
