/*
 * Carries a player's account details, vehicle ownership, currency, powerup counts, demographic
 * fields, camera choice and device id together in one mutable object. Every property is a direct
 * get/set with no validation. Nothing links CurrentVehicle to the unlocked or purchased arrays, or
 * Points to LastSyncedPoints, so callers must keep those consistent. ToString builds one
 * diagnostic line from most of these fields and masks the password.
 */
using System;

/// <summary>
/// Stores player's registration data & current game data.
/// This is used as a DTO
/// </summary>
public class PlayerData
{
	#region  Attributes

	/// <summary>
	/// Equals Guid.Empty until it is assigned.
	/// </summary>
	private Guid _id;
	private string _playerName;
	private string _nickName;
	private string _email;
	/// <summary>
	/// Held exactly as it was assigned; ToString prints a fixed mask in its place.
	/// </summary>
	private string _password;
	private bool _allowCommunication;
    private string _userName;

	/// <summary>
	/// Both vehicle arrays start null, so callers must check them before they enumerate.
	/// </summary>
	private VehicleData[] _unlockedVehicles;

	private VehicleData[] _purchasedVehicles;

	private VehicleData _currentVehicle;

	/// <summary>
	/// Points is a long, while FastBucks is a float and can therefore hold fractional amounts.
	/// </summary>
	private long _points;

	private float _fastBucks;

	/// <summary>
	/// The four powerup counts are plain ints with no lower bound enforced here, so a caller that
	/// decrements one must check that it is above zero first.
	/// </summary>
	private int _speedBoostPowerupCount;

	private int _stickyWheelsPowerupCount;

	private int _superStrengthPowerupCount;

	private int _pointDoublerPowerupCount;

	/// <summary>
	/// Kept as a string; this class never parses it or checks its format.
	/// </summary>
	private string _lastInAppTransactionDate;

	/// <summary>
	/// Stored separately from Points; this class never compares or updates the two together.
	/// </summary>
	private long _lastSyncedPoints;

	private Age _ageGroup;

	private Gender _gender;

	private string _zipCode;

	private CameraViewType _currentCameraView;

	private string _deviceId;

	#endregion

	#region  Properties
	public string LastInAppTransactionDate
	{
		get { return _lastInAppTransactionDate; }
		set { _lastInAppTransactionDate = value; }
	}

    public Age AgeGroup
	{
			get { return _ageGroup; }
			set { _ageGroup = value; }
	}

	public Gender Gender
	{
			get { return _gender; }
			set { _gender = value; }
	}

	public string ZipCode
	{
		get { return _zipCode; }
		set { _zipCode = value; }
	}

	public Guid Id {
		get { return _id; }
		set { _id = value; }
	}
	
	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}
	
	public string NickName {
		get { return _nickName; }
		set { _nickName = value; }
	}
	
	public string Email {
		get { return _email; }
		set { _email = value; }
	}
	
	public string Password {
		get { return _password; }
		set { _password = value; }
	}

    public string UserName
    {
        get { return _userName; }
        set { _userName = value; }
    }

	public bool AllowCommunication {
		get { return _allowCommunication; }
		set { _allowCommunication = value; }
	}

	public VehicleData[] UnlockedVehicles {
		get { return _unlockedVehicles; }
		set { _unlockedVehicles = value; }
	}

	public VehicleData[] PurchasedVehicles {
		get { return _purchasedVehicles; }
		set { _purchasedVehicles = value; }
	}

	public VehicleData CurrentVehicle {
		get { return _currentVehicle; }
		set { _currentVehicle = value; }
	}

	public long Points {
		get { return _points; }
		set { _points = value; }
	}

	public float FastBucks {
		get { return _fastBucks; }
		set { _fastBucks = value; }
	}

	public int SpeedBoostPowerupCount {
		get { return _speedBoostPowerupCount; }
		set { _speedBoostPowerupCount = value; }
	}

	public int StickyWheelsPowerupCount {
		get { return _stickyWheelsPowerupCount; }
		set { _stickyWheelsPowerupCount = value; }
	}
 
	public int SuperStrengthPowerupCount {
		get { return _superStrengthPowerupCount; }
		set { _superStrengthPowerupCount = value; }
	}
	
	public int PointDoublerPowerupCount {
		get { return _pointDoublerPowerupCount; }
		set { _pointDoublerPowerupCount = value; }
	}
	
	public long LastSyncedPoints {
		get { return _lastSyncedPoints; }
		set { _lastSyncedPoints = value; }
	}

	public CameraViewType CurrentCameraView {
		get { return _currentCameraView; }
		set { _currentCameraView = value; }
	}
	public string DeviceId
	{
		get { return _deviceId; }
		set { _deviceId = value; }
	}

	#endregion

	/// <summary>
	/// Leaves out UserName, LastInAppTransactionDate, CurrentCameraView and DeviceId. The arrays
	/// print through the default array ToString, which gives the type name rather than the
	/// elements, and any null value formats as an empty string.
	/// </summary>
	public override string ToString()
	{
		return string.Format("[PlayerData: AgeGroup={0}, Gender={1}, ZipCode={2}, Id={3}, PlayerName={4}, NickName={5}, Email={6}, Password={7}, AllowCommunication={8}, UnlockedVehicles={9}, PurchasedVehicles={10}, CurrentVehicle={11}, Points={12}, FastBucks={13}, SpeedBoostPowerupCount={14}, StickyWheelsPowerupCount={15}, SuperStrengthPowerupCount={16}, PointDoublerPowerupCount={17}, LastSyncedPoints={18}]", 
							AgeGroup, Gender, this.ZipCode, Id, PlayerName, NickName, Email, "********", AllowCommunication, UnlockedVehicles, 
							PurchasedVehicles, this.CurrentVehicle, Points, FastBucks, SpeedBoostPowerupCount, StickyWheelsPowerupCount, 
							SuperStrengthPowerupCount, PointDoublerPowerupCount, LastSyncedPoints);
	}
}
