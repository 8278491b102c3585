using System;
using UnityEngine;
using System.Text;

public class NetworkHelper
{
    /// <summary>
    /// Gets the local host name.
    /// </summary>
    /// <returns>The local host name.</returns>
    public static string GetLocalHostName()
    {
        FLDeviceInfo info;
        info = new FLDeviceInfo();
        info.DeviceName = "AgRacer";
#if UNITY_ANDROID
        AndroidJavaObject helperObject = new AndroidJavaObject("com.ralvalix.cyrorixagracer.networkservices.NetworkHelper");
        info.DeviceName = helperObject.Call<string>("getLocalHostName");
#endif
        return info.DeviceName;
    }
    
    /// <summary>
    /// Determines if is Wi-Fi available.
    /// </summary>
    /// <returns><c>true</c> if is Wi-Fi available; otherwise, <c>false</c>.</returns>
    public static bool IsWiFiAvailable()
    {
        bool isWiFiAvailable = false;
#if UNITY_ANDROID
        AndroidJavaObject networkObject = new AndroidJavaObject("com.ralvalix.cyrorixagracer.networkservices.NetworkHelper");
        isWiFiAvailable = networkObject.Call<bool>("isWiFiNetworkAvailable");
#endif
        return isWiFiAvailable;
    }
    
    #region Private __________________________________________________________::

    /// <summary>
    /// Gets the string buffer.
    /// </summary>
    /// <returns>A string filled with garbage data of the specified buffer size.</returns>
    /// <param name="bufferSize">Buffer size.</param>
    private static string GetStringBuffer(int bufferSize)
    {
        StringBuilder sb = new StringBuilder(" ", bufferSize);
        sb.Append('\0');
        sb.Append('*', sb.Capacity - 2);

        return sb.ToString();
    }

    #endregion
}
