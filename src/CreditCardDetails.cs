/*
 * Holds card fields as plain strings, with no parsing or checks here.
 */
using UnityEngine;

public class CreditCardDetails 
{
	#region Private Variables
	private string _cardHolderName;
	private string _cardNumber;
	/// <summary>
	/// Kept as strings, so leading zeros in the card number and CVV survive, where an int would
	/// drop them.
	/// </summary>
	private string _cvvNumber;
	private string _expiryDate;
	#endregion
	
	#region Properties
	public string CardHolderName
	{
		get { return this._cardHolderName; }
		set { this._cardHolderName = value; }
	}
	
	public string CardNumber
	{
		get { return this._cardNumber; }
		set { this._cardNumber = value; }
	}
	
	public string CvvNumber
	{
		get { return this._cvvNumber; }
		set { this._cvvNumber = value; }
	}
	
	public string ExpiryDate
	{
		get { return this._expiryDate; }
		set { this._expiryDate = value; }
	}
	#endregion
}
