/*
 * Runs the pre-race sequence. ShowGameControlInstructions darkens the screen and shows the
 * instruction message, plus a throttle hint only when auto-acceleration is off. A click while the
 * message is active fades it out, and iTween calls OnGameControlInstructionsDismissed by name on
 * this object when the fade completes. StartCountDown then hides both messages and runs a
 * coroutine that shows 3, 2, 1 and GO for about one second each, with a beep before each, and
 * finally raises CountDownDone and removes the dark shade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;

public class InfoDisplayController : MonoBehaviour
{
    public GameObject Count1;
    public GameObject Count2;
    public GameObject Count3;
    public GameObject CountGo;

    public GameObject StartUpMessageMobileVersion;
    public GameObject StartUpMessageThrottle;

    public GameObject DarkShadeBackGround;
    
    public event GameControlInstructionsDismissedDelegate GameControlInstructionsDismissed;
    public event CountDownDoneDelegate CountDownDone;

    private AudioController _audioController;
    private GameObject _startUpMessage;
    
    /// <summary>
    /// Invoked by name through iTween's oncomplete, so renaming it stops the dismissal event from
    /// being raised.
    /// </summary>
    private void OnGameControlInstructionsDismissed()
    {
        if (GameControlInstructionsDismissed != null)
        {
            GameControlInstructionsDismissed(this, new EventArgs());
        }
    }

    private void OnCountDownDone()
    {
        if (CountDownDone != null)
        {
            CountDownDone(this, new EventArgs());
        }

        DarkShadeBackGround.active = false;
    }

    private SettingsData _gameSettings;
    public SettingsData GameSettings
    {
        get { return _gameSettings; }
        set { _gameSettings = value; }
    }

    /// <summary>
    /// GameSettings must be assigned before this call, because its auto-acceleration flag is read
    /// here.
    /// </summary>
    public void ShowGameControlInstructions(ControlMode controlMode)
    {
        DarkShadeBackGround.active = true;

        _startUpMessage = StartUpMessageMobileVersion;

        _startUpMessage.active = true;

        if(_gameSettings.IsAutoAccelerationOn)
        {
            StartUpMessageThrottle.active = false;
        }
        else
        {
            StartUpMessageThrottle.active = true;
        }
    }
	
	// Update is called once per frame
	void Update ()
	{
	    // Relies on Start having set _startUpMessage; the message stays active during the fade and
	    // is deactivated only when StartCountDown runs.
	    if (_startUpMessage.active && Input.GetMouseButtonDown(0))
	    {
	        iTween.FadeTo(_startUpMessage, iTween.Hash("alpha", 0, "time", 1, "oncompletetarget", gameObject,
	                                                   "oncomplete", "OnGameControlInstructionsDismissed"));
            iTween.FadeTo(StartUpMessageThrottle, iTween.Hash("alpha", 0, "time", 0.8));
	    }
	}

    // Use this for initialization
	void Start ()
	{
	    _startUpMessage = StartUpMessageMobileVersion;

	    _startUpMessage.active = false;
	    StartUpMessageThrottle.active = false;

	    DarkShadeBackGround.active = false;

        _audioController = (AudioController)FindObjectOfType(typeof(AudioController));
	}

    public void StartCountDown()
    {
        _startUpMessage.active = false;
        StartUpMessageThrottle.active = false;
        StartCoroutine("StartCountDownCoroutine");
    }

    /// <summary>
    /// Each step grows its number to full scale over 0.9 s, waits 1 s, then sets the scale to zero
    /// and deactivates it, so the next run grows from zero again. The GO sound plays after GO has
    /// been shown for its second, just before CountDownDone is raised.
    /// </summary>
    IEnumerator StartCountDownCoroutine()
    {
        if(_audioController)
        {
            _audioController.PlaySFXAudioClip(AudioClipItem.CountdownBeepAudio, false);
        }

        Count3.active = true;
        iTween.ScaleTo(Count3, new Vector3(1, 1, 1), 0.9f);
        yield return new WaitForSeconds(1f);

        Count3.transform.localScale = new Vector3(0,0,0);
        Count3.active = false;

        if (_audioController)
        {
            _audioController.PlaySFXAudioClip(AudioClipItem.CountdownBeepAudio, false);
        }

        Count2.active = true;
        iTween.ScaleTo(Count2, new Vector3(1, 1, 1), 0.9f);
        yield return new WaitForSeconds(1f);

        Count2.transform.localScale = new Vector3(0, 0, 0);
        Count2.active = false;

        if (_audioController)
        {
            _audioController.PlaySFXAudioClip(AudioClipItem.CountdownBeepAudio, false);
        }

        Count1.active = true;
        iTween.ScaleTo(Count1, new Vector3(1, 1, 1), 0.9f);
        yield return new WaitForSeconds(1f);

        Count1.transform.localScale = new Vector3(0, 0, 0);
        Count1.active = false;

        if (_audioController)
        {
            _audioController.PlaySFXAudioClip(AudioClipItem.CountdownBeepAudio, false);
        }

        CountGo.active = true;
        iTween.ScaleTo(CountGo, new Vector3(1, 1, 1), 0.9f);
        yield return new WaitForSeconds(1f);

        if (_audioController)
        {
            _audioController.PlaySFXAudioClip(AudioClipItem.CountDownGO, false);
        }

        CountGo.transform.localScale = new Vector3(0, 0, 0);
        CountGo.active = false;

        OnCountDownDone();
    }
}
