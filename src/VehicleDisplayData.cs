/*
 * Unity component that links one VehicleData to the scene objects, text, camera position and
 * purchased and locked flags used to display it; Vehicle is a plain get/set with no checks.
 */
using UnityEngine;

public class VehicleDisplayData : MonoBehaviour
{
    private VehicleData _vehicle;

    public GameObject VehicleGameObject;
    public GameObject DescriptionGameObject;
    public GameObject NameGameObject;
    public GameObject UnlockConditionGameObject;
    public SpriteText UnlockConditionText;
    public GameObject PriceGameObject;
    public GameObject ColorPanelGameObject;
    public Vector3 CamPosition;
    public bool IsPurchased;
    public bool IsLocked;

    public VehicleData Vehicle {
        get { return _vehicle; }
        set { _vehicle = value; }
    }
}
