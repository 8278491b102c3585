/*
 * Holds one in-app purchase transaction record as settable fields with no logic; nothing here
 * validates or converts the values.
 */
using UnityEngine;

public class InAppTransactionData 
{
	#region Private Variables
	private string _orderIdentifier;
	private string _productIdentifier;
	/// <summary>
	/// Purchase time is kept as a string, so any ordering or comparison needs it parsed first.
	/// </summary>
	private string	_purchaseTime;
	/// <summary>
	/// PurchaseState and StartId are raw ints with no named values here; their meaning comes from
	/// wherever they are set.
	/// </summary>
	private int _purchaseState;
	private string _developerPayload;
	private string _notificationIdentifier;
	private int	_startId;
	#endregion
	
	#region Properties
	
	public string OrderIdentifier
	{
		set { this._orderIdentifier=value; }
		get { return this._orderIdentifier; }
	}
	
	public string ProductIdentifier
	{
		set { this._productIdentifier = value; }
		get { return this._productIdentifier; }
	}
	
	public string PurchaseTime
	{
		set { this._purchaseTime = value; }
		get	{ return this._purchaseTime; }
	}
	
	public int PurchaseState
	{
		set { this._purchaseState = value; }
		get { return this._purchaseState; }
	}
	
	public string DeveloperPayload
	{
		set { this._developerPayload = value; }
		get { return this._developerPayload; }
	}
	
	public string NotificationIdentifier
	{
		set { this._notificationIdentifier = value; }
		get { return this._notificationIdentifier; }
	}
	
	public int StartId
	{
		set { this._startId = value; }
		get { return this._startId; }
	}
	#endregion
}
