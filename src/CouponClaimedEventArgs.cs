/*
 * Carries the claimed coupon to CouponClaimed handlers; CouponController fills it with a fresh
 * CouponData copy.
 */
using System;

using UnityEngine;

public class CouponClaimedEventArgs : EventArgs
{
	#region Private Variables
	private CouponData _couponData;
	#endregion
	
	#region Properties
	public CouponData ClaimedCoupon
	{
		get { return this._couponData; }
		set { this._couponData = value; }
	}
	#endregion
}
