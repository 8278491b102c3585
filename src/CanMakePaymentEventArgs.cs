/*
 * Carries the store's answer on whether payments are possible, as a string that defaults to
 * "false".
 */
using UnityEngine;

public class CanMakePaymentEventArgs : System.EventArgs {

    private string _canMakePayments = "false";

    public CanMakePaymentEventArgs()
    {

    }

    public string CanMakePayments{
        get{return _canMakePayments; }
        set{ _canMakePayments = value; }
    }
}
