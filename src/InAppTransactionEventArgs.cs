/*
 * Carries one purchase outcome to listeners: the transaction details copied from the billing
 * reply, and a Success flag equal to the reply's own success value.
 */
using System;
 
public class InAppTransactionEventArgs : EventArgs {
	
	#region Fields
	
	private bool _success;
	private InAppTransactionData _inAppTransactionData;
	
	#endregion

	#region Constructors
	
	public InAppTransactionEventArgs(){
		
	}
	
	#endregion
	
	#region Properties
	
	public InAppTransactionData InAppTransaction{
		get{ return _inAppTransactionData; }
		set{ _inAppTransactionData = value; }
	}
	
	public bool Success{
		get{ return _success; }
		set{ _success = value; }
	}
	
	#endregion
}
