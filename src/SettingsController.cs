/*
 * Drives the settings screen: it shows the values of a SettingsData, lets the player edit them
 * with sliders, toggles and a two-panel VFX chooser, and saves them on leaving. BringInSettings
 * starts DisplaySettings, which fills the controls, copies the values into private working fields
 * and only then sets _isActive. The change handlers write only into those working fields. Close or
 * Edit Profile copies them back into the SettingsData, saves it, and raises ScreenDismissed after
 * a short delay so a listener can move to the next screen. GameSettings must be set before the
 * screen is brought in.
 */
using UnityEngine;
using System.Collections;

public class SettingsController : MonoBehaviour {

	public event ScreenDismissedDelegate ScreenDismissed;

	private const int NORMAL = 0;
	private const int DISABLED = 3;

	public GameObject SettingsScreen; 
	public UISlider SFXVolumeSlider; 
	public UISlider MusicVolumeSlider;
	public UISlider SensitivitySlider; 
	public UIStateToggleBtn AutoAccelerationCheckBox;
	public UIPanelManager VFXPanelManager;
	public UIButton VFXPrevButton;
	public UIButton VFXNextButton;
	public UIStateToggleBtn ResetOnCollisionCheckBox;
	public UIButton CloseButton; 
	public GameObject EditProfileButton;

	private SettingsData _settingsData;
	private AudioController _audioController; // hack: special case for Soundtrack updates
	private bool _isActive = false;
	private ScreenNavigationEventArgs _screenNavEventArgs;
	private bool _isVisible = false;

	// Soundtrack update - keep track of user's initial settings during changes throughout session
	private float _sfxVolume;
	private float _masterVolume;
	private float _controlSensitivity;
	private bool _isAutoAccelerationOn;
	private bool _resetVehicleOnCollision;
	private SettingsData.VFXSettings _vfxSetting;

	private void Start () {

		// Created once and reused for every dismissal, so its FromScreen and ToScreen are
		// overwritten each time.
		_screenNavEventArgs = new ScreenNavigationEventArgs();
		// hack: used for Soundtrack update
		_audioController = (AudioController) FindObjectOfType(typeof(AudioController));

	}
	
	void Update () { 

	}

	public bool IsVisible {
		get { return _isVisible; }
		set { _isVisible = value; }
	}

	public SettingsData GameSettings {
		get { return _settingsData; }
		set { _settingsData = value; }
	}

	/// <summary>
	/// GameSettings must already hold a SettingsData, since DisplaySettings reads it without a null
	/// check; the controls stay inert until that coroutine sets _isActive.
	/// </summary>
	public void BringInSettings(bool displayEditButton) {
		_isVisible = true;
		SettingsScreen.SetActiveRecursively(true);	
		EditProfileButton.active = displayEditButton;
		StartCoroutine ("DisplaySettings");
	} 

	/// <summary>
	/// Hides the screen at once with no animation and raises no ScreenDismissed event;
	/// EditProfileButtonSelected starts that event itself.
	/// </summary>
	public void DismissSettings() {
		_isVisible = false;
		SettingsScreen.SetActiveRecursively(false);
	}

	private IEnumerator DismissSettingsScreenWithAnimation() {

		_isVisible = false;
		// In scene index 3 or 4 no out-animation plays; the 0.6 second wait matches the delay
		// RaiseScreenDismissedEventWithDelay uses for those scenes.
		if(Application.loadedLevel == 3 || Application.loadedLevel == 4) {
			yield return new WaitForSeconds(0.6f);
		} else {
			
			iTweenEvent.GetEvent(SettingsScreen,"SettingsScreenOutAnim").Play();
			yield return new WaitForSeconds(1.0f);		
		}
		SettingsScreen.SetActiveRecursively(false);


	}

	private void ResetProgressButtonSelected() {
		StartCoroutine ("DisplaySettings");
	}

	private IEnumerator DisplaySettings() {

		yield return new WaitForSeconds(0.1f); // for some reason, need to wait 1 frame for the settings to load

		SFXVolumeSlider.Value = _settingsData.SFXVolume; 
		MusicVolumeSlider.Value = _settingsData.MasterVolume; 
		SensitivitySlider.Value = _settingsData.ControlSensitivity;  
		AutoAccelerationCheckBox.SetToggleState ( _settingsData.IsAutoAccelerationOn ? 1 : 0);
		ResetOnCollisionCheckBox.SetToggleState ( _settingsData.ResetVehicleOnCollision ? 1 : 0);


		// Panel 0 shows On and panel 1 shows Off, matching the enum values; the arrow that would
		// move past the end is disabled, so with On only Next is usable.
		switch (_settingsData.VFXSetting) {
			case SettingsData.VFXSettings.On:
				VFXPanelManager.BringIn (0);
				VFXPrevButton.SetState(DISABLED); 
				VFXPrevButton.controlIsEnabled = false;
				VFXNextButton.controlIsEnabled = true;
				VFXNextButton.SetState (NORMAL);
				break;
			case SettingsData.VFXSettings.Off:
				VFXPanelManager.BringIn (1);
				VFXNextButton.SetState(DISABLED); 
				VFXNextButton.controlIsEnabled = false;
				VFXPrevButton.controlIsEnabled = true;			
				VFXPrevButton.SetState (NORMAL);
				break;
		}
		CloseButton.controlIsEnabled = true;

		// save user's current settings
		_sfxVolume = _settingsData.SFXVolume;
		// The working copies start equal to the stored values, and edits change only these until
		// Close or Edit Profile writes them back.
		_masterVolume = _settingsData.MasterVolume;
		_controlSensitivity = _settingsData.ControlSensitivity;
		_isAutoAccelerationOn = _settingsData.IsAutoAccelerationOn;
		_vfxSetting = _settingsData.VFXSetting;
		_resetVehicleOnCollision = _settingsData.ResetVehicleOnCollision;

		if(Application.loadedLevel == 3 || Application.loadedLevel == 4) {
			yield return new WaitForSeconds(0);	
		} else { 
			iTweenEvent.GetEvent(SettingsScreen,"SettingsScreenInAnim").Play();
			yield return new WaitForSeconds(1.0f);	
		}	
		
		_isActive = true; // prevent inappropriate controls event firing, typically seen during screen load event when we load/set controls states.

	}

	/// <summary>
	/// A second click does nothing: the first clears _isActive and disables the button, so the
	/// settings are saved and the screen dismissed once per showing.
	/// </summary>
	private void CloseButtonSelected() {
		if(_isActive) {
			CloseButton.controlIsEnabled = false;
			_isActive = false;
			_settingsData.SFXVolume = _sfxVolume;
			_settingsData.MasterVolume = _masterVolume;
			_settingsData.ControlSensitivity = _controlSensitivity;
			_settingsData.IsAutoAccelerationOn = _isAutoAccelerationOn;
			_settingsData.VFXSetting = _vfxSetting;
			_settingsData.ResetVehicleOnCollision = _resetVehicleOnCollision;
			PersistenceManager.SaveSettings(_settingsData);
			StartCoroutine ("DismissSettingsScreenWithAnimation");
			// Started by name, so Unity passes the single argument; outside scenes 3 and 4 the
			// event fires after 0.4 seconds while the out-animation gets 1 second, so listeners
			// hear it before the screen is deactivated.
			StartCoroutine ("RaiseScreenDismissedEventWithDelay", ScreenItem.MainMenu);
		}
	}

	/// <summary>
	/// In scenes 3 and 4 ToScreen is NotApplicable whatever toScreen was passed in.
	/// </summary>
	private IEnumerator RaiseScreenDismissedEventWithDelay(ScreenItem toScreen) {
		
		if(Application.loadedLevel == 3 || Application.loadedLevel == 4) {
			yield return new WaitForSeconds(0.6f);		
			_screenNavEventArgs.FromScreen = ScreenItem.Settings;
			_screenNavEventArgs.ToScreen = ScreenItem.NotApplicable;
		} else {
			yield return new WaitForSeconds(0.4f);		
			_screenNavEventArgs.FromScreen = ScreenItem.Settings;
			_screenNavEventArgs.ToScreen = toScreen;
		}
		OnScreenDismissed(_screenNavEventArgs);	
	}

	/// <summary>
	/// Volume changes go to the AudioController at once so the player hears them live; the check
	/// skips that when Start found no AudioController in the scene.
	/// </summary>
	private void MusicVolumeChanged() {
		if(_isActive) {
			_masterVolume = MusicVolumeSlider.Value;
			if(_audioController) { _audioController.SetMusicVolume(MusicVolumeSlider.Value); }
		}
	}

	private void SFXVolumeChanged() {
		if(_isActive) {
			_sfxVolume = SFXVolumeSlider.Value;
			if(_audioController) { _audioController.SetSFXVolume(SFXVolumeSlider.Value); }
		}
	}

	private void SensitivityChanged() {
		if(_isActive) {
			_controlSensitivity = SensitivitySlider.Value;
		}
	}

	/// <summary>
	/// StateNum 1 means checked and any other state reads as off, mirroring the SetToggleState(1 or
	/// 0) in DisplaySettings.
	/// </summary>
	private void AutoAccelerationChanged() {
		if(_isActive) {
			_isAutoAccelerationOn = AutoAccelerationCheckBox.StateNum == 1 ? true : false;
		}
	}

	private void ResetOnCollisionChanged() {
		if(_isActive) {
			_resetVehicleOnCollision = ResetOnCollisionCheckBox.StateNum == 1 ? true : false;
		}
	}

	/// <summary>
	/// Moving forward shows panel 1, which is Off, and Next is then disabled because no panel
	/// follows it.
	/// </summary>
	private void VFXNextButtonSelected() {
		VFXPanelManager.MoveForward();
		VFXNextButton.SetState(DISABLED); 
		VFXNextButton.controlIsEnabled = false;
		VFXPrevButton.controlIsEnabled = true;		
		VFXPrevButton.SetState(NORMAL); 
		_vfxSetting = SettingsData.VFXSettings.Off;
	}

	/// <summary>
	/// Moves back to panel 0, which is On, and disables Prev, since no panel comes before it.
	/// </summary>
	private void VFXPrevButtonSelected() {
		VFXPanelManager.MoveBack();
		VFXPrevButton.SetState(DISABLED); 
		VFXPrevButton.controlIsEnabled = false;
		VFXNextButton.controlIsEnabled = true;
		VFXNextButton.SetState(NORMAL); 
		_vfxSetting = SettingsData.VFXSettings.On;
	}

	/// <summary>
	/// With no subscribers the call is skipped instead of invoking a null delegate.
	/// </summary>
	public void OnScreenDismissed(ScreenNavigationEventArgs eventArgs) {
		if(this.ScreenDismissed != null) {		
			ScreenDismissed(this, eventArgs);
		}
	}

	/// <summary>
	/// Writes back and saves as CloseButtonSelected does, but hides the screen at once without the
	/// out-animation and asks for EditProfile as the next screen.
	/// </summary>
	private void EditProfileButtonSelected() {
		if(_isActive) {
			_isActive = false;
			_settingsData.SFXVolume = _sfxVolume;
			_settingsData.MasterVolume = _masterVolume;
			_settingsData.ControlSensitivity = _controlSensitivity;
			_settingsData.IsAutoAccelerationOn = _isAutoAccelerationOn;
			_settingsData.VFXSetting = _vfxSetting;
			_settingsData.ResetVehicleOnCollision = _resetVehicleOnCollision;
			PersistenceManager.SaveSettings(_settingsData);
			DismissSettings();
			StartCoroutine ("RaiseScreenDismissedEventWithDelay", ScreenItem.EditProfile);
		}
	}
}
