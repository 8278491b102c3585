/*
 * Event data carrying the array of ServiceData entries that a service discovery found.
 */
using System;

public class ServiceDiscoveredEventArgs : EventArgs
{
    private ServiceData[] _serviceList;

    public ServiceData[] ServiceList
    {
        get
        {
            return _serviceList;
        }
        set
        {
            _serviceList = value;
        }
    }
}
