/*
 * Holds one product's persisted purchase state, keyed by product identifier. It defaults to an
 * empty identifier and no payment in progress, and FastBucksController writes and reads it through
 * PersistenceManager.
 */
using UnityEngine;

public class FastbucksPaymentStatusData {
    
    private string _productIdentifier;
    private bool _paymentInProgress;
    
    #region Public Interface
    public FastbucksPaymentStatusData()
    { 
        _productIdentifier = string.Empty;
        _paymentInProgress = false;
    }
    #endregion
    
    #region Properties
    public string ProductIdentifier
    {
        get{return _productIdentifier;}
        set{_productIdentifier = value;}
    }
    
    public bool PaymentInProgress
    {
        get{return _paymentInProgress;}
        set{_paymentInProgress = value;}
    }
    #endregion
}
