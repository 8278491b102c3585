/*
 * Holds one coupon's code, Fastbucks value and claimed flag. CouponController matches the code
 * against typed text after upper-casing both and trimming the typed side; the flag starts false.
 */
using UnityEngine;

public class CouponData 
{
	#region Private Variables
	private string _couponCode;
	private int _couponFastbucksValue;
	private bool _couponClaimed;
	#endregion
	
	#region Properties
	
	public string CouponCode
	{
		get { return this._couponCode; }
		set { this._couponCode = value; }
	}
	
	public int CouponFastbucksValue
	{
		get { return this._couponFastbucksValue; }
		set { this._couponFastbucksValue = value; }
	}
	
	public bool CouponClaimed
	{
		get { return this._couponClaimed; }
		set { this._couponClaimed = value; }
	}
	#endregion
}
