/*
 * Carries the result of a product-list request: the products, sorted by price after a load and
 * null after a timeout, and a status that tells success, failure and timeout apart.
 */
using System;
 
public class GetAvailableInAppProductsEventArgs : EventArgs {
	
	#region Fields
	
	private InAppProduct[] _inAppProducts;
	private InAppPurchaseCallStatus _result;
	
	#endregion
	
	#region Constructors
	
	public GetAvailableInAppProductsEventArgs(){
	}
	
	#endregion
	#region Properties
	
	public InAppProduct[] InAppProducts{
		get{ return _inAppProducts; }
		set{ _inAppProducts = value; }
	}
	
	public InAppPurchaseCallStatus Result{
		get{ return _result; }
		set{ _result = value; }
	}
	
	#endregion
}
