/*
 * Plays music and sound effects through three AudioSources and keeps their volumes in line with
 * the shared SettingsData. The object survives scene loads, and on each load it reapplies volumes
 * and starts the scene's music. Callers ask for clips by AudioClipItem, which is mapped to the
 * assigned clips, and they can play them at once or after a delay.
 */
using System.Collections;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	public AudioClip MenuMusic;
	public AudioClip ButtonSelection;
	public AudioClip RaceButtonSelection;
	public AudioClip GameMusic;
	public AudioClip CountdownBeepAudio;
	public AudioClip CountdownGOAudio;
	public AudioClip PowerUpGainMusic;
	public AudioClip ObstacleHitAudio;
	public AudioClip WarningMusic;
	public AudioSource MusicAudio;
	public AudioSource SFXAudio;
	public AudioSource UIAudio;
	
	/// <summary>
	/// Set by AppController in its Awake; while it is null, level loads mute every source.
	/// </summary>
	private SettingsData _gameSettings;
	
	public SettingsData GameSettings
	{
		get { return _gameSettings; }
		set { _gameSettings = value; }
	}
	
	void Awake () 
	{
		// Persists so music continues through scene changes instead of being destroyed with the
		// scene.
		DontDestroyOnLoad(this);
	}
	
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// UIAudio is optional and takes the SFX volume; without settings all sources are set to zero.
	/// </summary>
	void OnLevelWasLoaded (int level)
	{
		if (_gameSettings != null)
		{
			MusicAudio.volume = _gameSettings.MasterVolume;
			SFXAudio.volume = _gameSettings.SFXVolume;
			
			if (UIAudio != null)
			{
				UIAudio.volume = _gameSettings.SFXVolume;
			}
		}
		else
		{
			MusicAudio.volume = 0;
			SFXAudio.volume = 0;
			
			if (UIAudio != null)
			{
				UIAudio.volume = 0;
			}
		}
		
		// Build index 1 starts looping menu music and 3 or 4 start game music; other levels, such
		// as the transition, leave the current track playing.
		switch(level)
		{
			case 1:
			{
				PlayMusicAudioClip(AudioClipItem.MenuMusic, true); 
				break;
			}
			case 3:
			case 4:
			{
				PlayMusicAudioClip(AudioClipItem.GameMusic, true); 
				break;
			}
		}
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	/// <summary>
	/// Items with no case here give null, which callers handle differently.
	/// </summary>
	AudioClip GetAudioClipToPlay (AudioClipItem audioClipItem)
	{
		AudioClip audioClip = null;
		
		switch(audioClipItem)
		{
			case AudioClipItem.GameMusic:
			{
				audioClip = GameMusic;
				break;
			}
			case AudioClipItem.CountdownBeepAudio:
			{
				audioClip = CountdownBeepAudio;
				break;
			}
			case AudioClipItem.CountDownGO:
			{
				audioClip = CountdownGOAudio;
				break;
			}
			case AudioClipItem.MenuMusic:
			{
				audioClip = MenuMusic;
				break;
			}
			case AudioClipItem.ButtonSelection:
			{
				audioClip = ButtonSelection;
				break;
			}
			case AudioClipItem.RaceButtonSelection:
			{
				audioClip = RaceButtonSelection;
				break;
			}
			case AudioClipItem.PowerUpGainMusic:
			{
				audioClip = PowerUpGainMusic;
				break;
			}
			case AudioClipItem.WarningMusic:
			{
				audioClip = WarningMusic;
				break;
			}
			case AudioClipItem.ObstacleHitAudio:
			{
				audioClip = ObstacleHitAudio;
				break;
			}
		}
		
		return audioClip;
	}

	public void PlayMusicAudioClip (AudioClipItem audioClipItem, bool isLoop)
	{
		AudioClip audioClip = GetAudioClipToPlay(audioClipItem);
		
		// A null clip is skipped, so the current music keeps playing.
		if (audioClip != null)
		{
			MusicAudio.loop = isLoop;
			MusicAudio.clip = audioClip;
			MusicAudio.Play();
		}
	}

	/// <summary>
	/// Looping effects take over SFXAudio's clip; one-shots play over whatever is looping without
	/// stopping it.
	/// </summary>
	public void PlaySFXAudioClip (AudioClipItem audioClipItem, bool isLoop)
	{
		AudioClip audioClip = GetAudioClipToPlay(audioClipItem);
		
		if (isLoop == true)
		{
			SFXAudio.loop = isLoop;
			SFXAudio.clip = audioClip;
			SFXAudio.Play();
		}
		else
		{
			SFXAudio.PlayOneShot(audioClip);
		}
	}
	
	public void PlayMusicAudioClipWithDelay (AudioClipItem audioClipItem, bool isLoop, float timeDelay)
	{
		AudioClip audioClip = GetAudioClipToPlay(audioClipItem);
		
		MusicAudio.loop = isLoop;
		MusicAudio.clip = audioClip;
		
		// Clip and loop are set now but playback waits; started by name, so it can be stopped by
		// name.
		StartCoroutine("PlayMusicAudioAfterSeconds", timeDelay);	
	}
	
	IEnumerator PlayMusicAudioAfterSeconds (float timeDuration)
    {
        yield return new WaitForSeconds(timeDuration);
		
		// Checks the clip when the wait ends, so a clip set in the meantime is the one played.
		if (MusicAudio.clip != null)
		{
			MusicAudio.Play();
		}
    }

	public void PlaySFXAudioClipWithDelay (AudioClipItem audioClipItem, bool isLoop, float timeDelay)
	{
		AudioClip audioClip = GetAudioClipToPlay(audioClipItem);
		
		SFXAudio.loop = isLoop;
		SFXAudio.clip = audioClip;
		
		StartCoroutine("PlaySFXAudioAfterSeconds", timeDelay);
	}
	
	IEnumerator PlaySFXAudioAfterSeconds (float timeDuration)
    {
        yield return new WaitForSeconds(timeDuration);
		
		if (SFXAudio.clip != null)
		{
			SFXAudio.Play();
		}
    }
	
	public void StopMusicAudio ()
	{
		MusicAudio.Stop();
	}
	
	public void StopSFXAudio ()
	{
		SFXAudio.Stop();
		if (UIAudio != null)
		{
			UIAudio.Stop();
		}
	}
	
	/// <summary>
	/// UI sounds follow the SFX volume whenever a UIAudio source is assigned.
	/// </summary>
	public void SetSFXVolume (float audioVolume)
	{
		SFXAudio.volume = audioVolume;
		if (UIAudio != null)
		{
			UIAudio.volume = audioVolume;
		}
	}

	public void SetMusicVolume (float audioVolume)
	{
		MusicAudio.volume = audioVolume;
	}

	/// <summary>
	/// Puts all sources back to the settings' volumes after temporary changes made through
	/// SetSFXVolume or SetMusicVolume.
	/// </summary>
	public void ResetVolume ()
	{
		MusicAudio.volume = _gameSettings.MasterVolume;
		SFXAudio.volume = _gameSettings.SFXVolume;
		
		if (UIAudio != null)
		{
			UIAudio.volume = _gameSettings.SFXVolume;
		}
		
	}
}
