using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects and music. There is no sound device here: it keeps which
/// effects are playing and whether music and effects are on, and logs what it starts. With effects
/// off, PlaySoundEffect starts nothing.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;

	List<string> playingEffects = new List<string>();
	bool musicActive = true;
	bool soundEffectsActive = true;

	void Awake()
	{
		// A second copy removes only itself; the first is kept across scene loads.
		if (instance != null)
		{
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		SetMusicActive(GameController.instance.profile.GetMusicEnabled());
		SetSoundEffectsActive(GameController.instance.profile.GetSFXEnabled());
	}

	public void PlaySoundEffect(string soundName)
	{
		if (!soundEffectsActive)
		{
			return;
		}
		if (!playingEffects.Contains(soundName))
		{
			playingEffects.Add(soundName);
		}
		Debug.Log("Audio: playing " + soundName);
	}

	public void StopSoundEffect(string soundName)
	{
		playingEffects.Remove(soundName);
	}

	public void StopAllSounds()
	{
		playingEffects.Clear();
	}

	public void SetMusicActive(int active)
	{
		musicActive = active == 1;
		Debug.Log("Audio: music " + (musicActive ? "on" : "off"));
	}

	public void SetSoundEffectsActive(int active)
	{
		soundEffectsActive = active == 1;
		if (!soundEffectsActive)
		{
			StopAllSounds();
		}
		Debug.Log("Audio: sound effects " + (soundEffectsActive ? "on" : "off"));
	}
}
