using UnityEngine;

/// <summary>
/// This is the FastBucksPurchase class which contains information regarding when
/// the FastBuck event occurs.
/// </summary>
public class FastBucksPurchaseEventArgs : System.EventArgs 
{
    //The information pertaining to the purchased Fast Bucks.
    private FastBucksPack _purchasedFastBucksPack;

    /// <summary>
    /// Initializes a new instance of the <see cref="FastBucksPurchaseEventArgs" /> class.
    /// </summary>
    public FastBucksPurchaseEventArgs()
    {
    }
    
    #region Properties
    /// <summary>
    /// Gets or sets the purchased fast bucks pack.
    /// </summary>
    /// <value>
    /// The purchased fast bucks pack.
    /// </value>
    public FastBucksPack PurchasedFastBucksPack
    {
        get{return _purchasedFastBucksPack;}
        set{_purchasedFastBucksPack = value;}
    }
    #endregion
}
