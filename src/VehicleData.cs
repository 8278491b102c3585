/*
 * Describes one vehicle as a mutable set of stats, price, chosen color and point multiplier. The
 * constructor that takes a type copies a fixed row of values for that type. The parameterless
 * constructor leaves every field at its default, so callers must fill it through the setters. A
 * separate static lookup gives the points needed to unlock each type and is independent of any
 * instance.
 */
using UnityEngine;

public class VehicleData
{
    /// <summary>
    /// Set only by the typed constructor or the VehicleType setter; the typed constructor assigns
    /// it inside each case rather than from the parameter.
    /// </summary>
    private VehicleType _vehicleType;
    /// <summary>
    /// Purchase cost, which does not rise strictly with tier: LargeTractor costs 300000 while Dozer
    /// and Sprayer cost 400000.
    /// </summary>
    private int         _price;

    /// <summary>
    /// In the typed constructor's table these stats range from 30 (GardenTractor durability) up to
    /// 90.
    /// </summary>
    private float _topSpeed;
    private float _acceleration;
    private float _handling;
    private float _durability;
    private float _braking;
    /// <summary>
    /// Every listed type sets this to 1000, so it does not tell vehicles apart here.
    /// </summary>
    private float _damage;

    /// <summary>
    /// Every typed constructor starts at VehicleColor.FirstColor; only the SelectedColor setter
    /// changes it afterwards.
    /// </summary>
    private VehicleColor _color;
    
    /// <summary>
    /// Runs from 1 to 9 in the order GardenTractor, ATV, UTV, SkidSteer, MediumTractor, Dozer,
    /// Sprayer, LargeTractor, Combine, which matches the ascending order of unlock points.
    /// </summary>
    private int _pointMultiplier;
    
    /// <summary>
    /// Leaves the type at the enum's zero value and every number, including the multiplier, at 0
    /// until the setters are used.
    /// </summary>
    public VehicleData()
    {
        
    }

    public VehicleData(VehicleType vehicleType)
    {
        // A type with no case here leaves every field at its default, including _vehicleType, so
        // the instance would not report the type it was asked for. Example: VehicleType.ATV gives
        // price 7500, top speed 60, acceleration 60, handling 50 and multiplier 2.
        switch (vehicleType)
        {
            case VehicleType.GardenTractor:
                _vehicleType    = VehicleType.GardenTractor;
                _price          = 0;
                _topSpeed       = 60;
                _acceleration   = 50;
                _handling       = 40;
                _durability     = 30;
                _braking        = 40;
                _damage         = 1000;
                _color          = VehicleColor.FirstColor;
                _pointMultiplier = 1;
                break;
            case VehicleType.ATV:
                _vehicleType    = VehicleType.ATV;
                _price          = 7500;
                _topSpeed       = 60;
                _acceleration   = 60;
                _handling       = 50;
                _durability     = 40;
                _braking        = 50;
                _damage         = 1000;
                _color          = VehicleColor.FirstColor;
                _pointMultiplier = 2;
                break;
            case VehicleType.UTV:
                _vehicleType    = VehicleType.UTV;
                _price          = 15000;
                _topSpeed       = 60;
                _acceleration   = 60;
                _handling       = 60;
                _durability     = 50;
                _braking        = 60;
                _damage         = 1000;
                _color          = VehicleColor.FirstColor;
                _pointMultiplier = 3;
                break;
            case VehicleType.SkidSteer:
                _vehicleType    = VehicleType.SkidSteer;
                _price          = 30000;
                _topSpeed       = 60;
                _acceleration   = 70;
                _handling       = 70;
                _durability     = 60;
                _braking        = 70;
                _damage         = 1000;
                _color          = VehicleColor.FirstColor;
                _pointMultiplier = 4;
                break;
            // MediumTractor is the first entry whose top speed exceeds 60; the four cheaper types
            // all share 60.
            case VehicleType.MediumTractor:
                _vehicleType    = VehicleType.MediumTractor;
                _price          = 85000;
                _topSpeed       = 80;
                _acceleration   = 90;
                _handling       = 80;
                _durability     = 70;
                _braking        = 80;
                _damage         = 1000;
                _color          = VehicleColor.FirstColor;
                _pointMultiplier = 5;
                break;     
            case VehicleType.Dozer:
                _vehicleType    = VehicleType.Dozer;
                _price          = 400000;
                _topSpeed       = 83;
                _acceleration   = 90;
                _handling       = 83;
                _durability     = 77;
                _braking        = 83;
                _damage         = 1000;
                _color          = VehicleColor.FirstColor;
                _pointMultiplier = 6;
                break; 
            case VehicleType.Sprayer:
                _vehicleType    = VehicleType.Sprayer;
                _price          = 400000;
                _topSpeed       = 86;
                _acceleration   = 90;
                _handling       = 86;
                _durability     = 84;
                _braking        = 86;
                _damage         = 1000;
                _color          = VehicleColor.FirstColor;
                _pointMultiplier = 7;
                break; 
            // LargeTractor costs less than Sprayer (300000 against 400000) but has the higher
            // multiplier, 8 against 7.
            case VehicleType.LargeTractor:
                _vehicleType    = VehicleType.LargeTractor;
                _price          = 300000;
                _topSpeed       = 80;
                _acceleration   = 90;
                _handling       = 90;
                _durability     = 80;
                _braking        = 90;
                _damage         = 1000;
                _color          = VehicleColor.FirstColor;
                _pointMultiplier = 8;
                break; 
            case VehicleType.Combine:
                _vehicleType    = VehicleType.Combine;
                _price          = 400000;
                _topSpeed       = 90;
                _acceleration   = 90;
                _handling       = 90;
                _durability     = 90;
                _braking        = 90;
                _damage         = 1000;
                _color          = VehicleColor.FirstColor;
                _pointMultiplier = 9;
                break;
        }
    }

    public VehicleType VehicleType {
        get
        {
            return _vehicleType;
        }
        set
        {
            _vehicleType = value;
        }
    }

    public int Price {
        get { return _price; }
        set { _price = value; }
    }

    public float TopSpeed {
        get
        {
            return _topSpeed;
        }
        set
        {
            _topSpeed = value;
        }
    }

    public float Acceleration {
        get { return _acceleration; }
        set { _acceleration = value; }
    }

    public float Handling {
        get { return _handling; }
        set { _handling = value; }
    }

    public float Durability {
        get { return _durability; }
        set { _durability = value; }
    }

    public float Braking {
        get { return _braking; }
        set { _braking = value; }
    }

    public float Damage {
        get { return _damage; }
        set { _damage = value; }
    }

    public VehicleColor SelectedColor
    {
        get { return _color; }
        set { _color = value; }
    }

    public int PointMultiplier
    {
        get { return _pointMultiplier; }
        set { _pointMultiplier = value; }
    }

    /// <summary>
    /// PointMultiplier is left out of this text.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[VehicleData: VehicleType={0}, Price={1}, TopSpeed={2}, Acceleration={3}, Handling={4}, Durability={5}, Braking={6}, Damage={7}, SelectedColor={8}]", VehicleType, Price, TopSpeed, Acceleration, Handling, Durability, Braking, Damage, SelectedColor);
    }

    /// <summary>
    /// Reads its own table rather than the constructor's, so changing a vehicle's constructor row
    /// does not change the points it needs to unlock.
    /// </summary>
    public static long GetPointsToUnlockForVehicle(VehicleType vehicleType)
    {
        // Starting at 0 means a type with no case needs 0 points, the same as GardenTractor.
        long requiredPoints = 0;

        switch (vehicleType)
        {
            case VehicleType.GardenTractor:
                requiredPoints = 0;
                break;
            case VehicleType.ATV:
                requiredPoints = 2500;
                break;
            case VehicleType.UTV:
                requiredPoints = 4000;
                break;
            case VehicleType.SkidSteer:
                requiredPoints = 5000;
                break;
            case VehicleType.MediumTractor:
                requiredPoints = 6000;
                break;
            case VehicleType.LargeTractor:
                requiredPoints = 9000;
                break;
            case VehicleType.Combine:
                requiredPoints = 10000;
                break;
            // The cases are not in ascending order: by value, Sprayer at 8000 falls between Dozer
            // at 7000 and LargeTractor at 9000.
            case VehicleType.Sprayer:
                requiredPoints = 8000;
                break;
            case VehicleType.Dozer:
                requiredPoints = 7000;
                break;
        }

        return requiredPoints;
    }
}
