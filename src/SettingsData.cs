/*
 * Holds the player's adjustable settings: music and effects volume, control sensitivity,
 * auto-acceleration, visual effects on or off, and reset on collision. A new instance starts with
 * both volumes and the sensitivity at 0.5, auto-acceleration and reset off, and VFX On. Each value
 * is a plain read/write property with no range check.
 */
using System.Xml.Serialization;

public class SettingsData {
	private float _masterVolume;
	private float _sfxVolume;
	private float _controlSensitivity;
	private bool _isAutoAccelerationOn;
	private VFXSettings _vfxSetting;
	private bool _resetVehicleOnCollision;

	/// <summary>
	/// Off is 1 by implicit numbering; the settings screen uses these values as VFX panel indices 0
	/// and 1.
	/// </summary>
	public enum VFXSettings : int {
		On = 0,
		Off
	}

	public SettingsData()
	{
		_masterVolume = 0.5f;
		_sfxVolume = 0.5f;
		_controlSensitivity = 0.5f;
		_isAutoAccelerationOn = false;
		_vfxSetting = VFXSettings.On;
		_resetVehicleOnCollision = false;
	}


    public float MasterVolume {
		get { return _masterVolume; }
		set { _masterVolume = value; }
	}

	public float SFXVolume {
		get { return _sfxVolume; }
		set { _sfxVolume = value; }
	}

	public float ControlSensitivity {
		get { return _controlSensitivity; }
		set { _controlSensitivity = value; }
	}

	public bool IsAutoAccelerationOn {
		get { return _isAutoAccelerationOn; }
		set { _isAutoAccelerationOn = value; }
	}

	public VFXSettings VFXSetting {
		get { return _vfxSetting; }
		set { _vfxSetting = value; }
	}
	
	public bool ResetVehicleOnCollision {
		get { return _resetVehicleOnCollision; }
		set { _resetVehicleOnCollision = value; }
	}

	public override string ToString ()
	{
		return string.Format ("[SettingsData: MasterVolume={0}, SFXVolume={1}, ControlSensitivity={2}, IsAutoAccelerationOn={3}, VFXSetting={4}]", MasterVolume, SFXVolume, ControlSensitivity, IsAutoAccelerationOn, VFXSetting);
	}
}
