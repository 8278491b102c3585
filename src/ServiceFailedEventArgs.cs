/*
 * Event data carrying the error message text reported when a service operation fails.
 */
using System;

public class ServiceFailedEventArgs : EventArgs
{
    private string _errorMessage;

    public string ErrorMessage
    {
        get
        {
            return _errorMessage;
        }
        set
        {
            _errorMessage = value;
        }
    }
}
