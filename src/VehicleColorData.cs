/*
 * Unity component that pairs a VehicleType with serialized arrays of vehicle-body and dashboard
 * textures.
 */
using UnityEngine;

public class VehicleColorData : MonoBehaviour
{
    public VehicleType VehicleType;
    public Texture2D[] VehicleColorTextures;
    public Texture2D[] DashboardColorTextures;

    public VehicleColorData()
    {

    }
}
