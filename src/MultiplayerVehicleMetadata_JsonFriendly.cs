using UnityEngine;

/// <summary>
/// Form of the vehicle state that uses only plain arrays and doubles, so it can be serialized.
/// </summary>
[System.Serializable]
public class MultiplayerVehicleMetadata_JsonFriendly
{
    public string VehicleId;
    public double[] Position; /// double array of x, y, z
    public double[] Rotation; /// double array of x, y, z, w
    public double Speed;

}
