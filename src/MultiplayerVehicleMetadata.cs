/*
 * Holds one vehicle's networked state: id, position, rotation and speed. It converts to and from
 * MultiplayerVehicleMetadata_JsonFriendly, which stores the vectors as double arrays.
 */
using UnityEngine;

[System.Serializable]
// This class is the classic format
public class MultiplayerVehicleMetadata
{
    public string VehicleId;
    public Vector3 Position;
    public Quaternion Rotation;
    public float Speed;

    /// <summary>
    /// The defaults are an empty id, the origin, the identity rotation and zero speed.
    /// </summary>
    public MultiplayerVehicleMetadata()
    {
        this.VehicleId = string.Empty;
        this.Position = Vector3.zero;
        this.Rotation = Quaternion.identity;
        this.Speed = 0.0f;

    }

    public MultiplayerVehicleMetadata(MultiplayerVehicleMetadata_JsonFriendly data)
    {
        this.VehicleId = data.VehicleId;
        // Position needs at least three elements (x, y, z) and Rotation at least four (x, y, z,
        // w). Shorter arrays throw IndexOutOfRangeException, and the casts to float drop double
        // precision.
        this.Position = new Vector3((float)data.Position[0], (float)data.Position[1], (float)data.Position[2]);
        this.Rotation = new Quaternion((float)data.Rotation[0], (float)data.Rotation[1], (float)data.Rotation[2], (float)data.Rotation[3]);
        this.Speed = (float) data.Speed;
    }

    /// <summary>
    /// Widening float to double is exact, so converting out and back restores identical values.
    /// </summary>
    public MultiplayerVehicleMetadata_JsonFriendly ToJsonFriendly()
    {
        return new MultiplayerVehicleMetadata_JsonFriendly
        {
            VehicleId = this.VehicleId,
            Position = new double[] { this.Position.x, this.Position.y, this.Position.z },
            Rotation = new double[] { this.Rotation.x, this.Rotation.y, this.Rotation.z, this.Rotation.w },
            Speed = this.Speed,
        };
    }

}
