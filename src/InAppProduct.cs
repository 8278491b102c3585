/*
 * Holds one store product's details as settable fields; nothing here fills or checks them.
 */
using UnityEngine;

public class InAppProduct 
{
	#region Private Variables
	private string _localizedDescription;
	private string _localizedTitle;
	/// <summary>
	/// Price is a bare float and PriceLocale a separate string; nothing here combines them, so
	/// formatting a price for display needs both read together.
	/// </summary>
	private float _price;
	private string _priceLocale;
	private string _productIdentifier;
	#endregion
	
	#region Properties
	
	public string LocalizedDescription
	{
		get { return this._localizedDescription; }
		set { this._localizedDescription = value; }
	}
	
	public string LocalizedTitle
	{
		get { return this._localizedTitle; }
		set { this._localizedTitle = value; }
	}
	
	public float Price
	{
		get { return this._price; }
		set { this._price = value; }
	}
	
	public string PriceLocale
	{
		get { return this._priceLocale; }
		set { this._priceLocale = value; }
	}
	
	public string ProductIdentifier
	{
		get { return this._productIdentifier; }
		set { this._productIdentifier = value; }
	}
	#endregion
}
