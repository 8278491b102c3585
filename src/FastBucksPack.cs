/*
 * Describes one purchasable Fastbucks pack as settable fields with no logic.
 */
using UnityEngine;

public class FastBucksPack 
{
	#region Private Variables
	private string _name;
	private string _description;
	/// <summary>
	/// Price and Amount are floats, which hold most decimal fractions only approximately, so a
	/// price such as 0.99 is stored as the nearest float value.
	/// </summary>
	private float _price;
	private string _productIdentifier;
	private float _amount;
	#endregion
	
	#region Properties
	public string Name
	{
		set { this._name = value; }
		get { return this._name; }
	}
	
	public string Description
	{
		set { this._description = value; }
		get { return this._description; }
	}
	
	public float Price
	{
		set { this._price = value; }
		get { return this._price; }
	}
	
	public string ProductIdentifier
	{
		set { this._productIdentifier = value; }
		get { return this._productIdentifier; }
	}
	
	public float Amount
	{
		set { this._amount = value; }
		get { return this._amount; }
	}
	#endregion
}
