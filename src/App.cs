/*
 * Declares enums for device kinds and control modes.
 */
using UnityEngine;

public enum DeviceType
{
    iPad,
    AndroidPhone,
    AndroidTablet,
    PC
    
}

public enum ControlMode
{
    /// <summary>
    /// Starts at 1, so default zero matches no member.
    /// </summary>
    PlayerControl = 1,
    AIControl = 2,
    NetworkControl = 3
}
