/*
 * Plays the game's sounds by name. Clips are loaded once from "Audio/<name>" and kept. Effects
 * play as one-shots on a small set of AudioSources on this object (a busy source is not cut off;
 * another one is added), with volume, pitch and an optional delay; a random one-shot picks one of
 * the names. Music loops on its own source and ChangeMusic swaps it by name, starting with
 * basicMusicFile. Effects and music can be muted apart, and start muted when the player turned
 * them off in the settings. Mixer parameters are set on audioMixer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : SingletonBase<AudioManager>
{
	public AudioMixer audioMixer;
	public string basicMusicFile = "menu_music";

	readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
	readonly List<AudioSource> _fxSources = new List<AudioSource>();
	AudioSource _musicSource;
	bool _fxMuted;

	protected override void OnAwake()
	{
		_musicSource = gameObject.AddComponent<AudioSource>();
		_musicSource.loop = true;
		_musicSource.mute = PlayerPrefs.GetInt("MusicEnabled", 1) == 0;
		_fxMuted = PlayerPrefs.GetInt("SoundFXEnabled", 1) == 0;
		ChangeMusic(basicMusicFile);
	}

	public AudioClip GetAudioClip(string name)
	{
		AudioClip clip;
		if (!_clips.TryGetValue(name, out clip))
		{
			clip = Resources.Load<AudioClip>("Audio/" + name);
			_clips[name] = clip;
		}
		return clip;
	}

	public void FXPlayOneShot(string name, bool ignoreListenerPause)
	{
		FXPlayOneShot(name, 1f, 1f, 0f, ignoreListenerPause);
	}

	public void FXPlayOneShot(string name, float volume = 1f, float pitch = 1f, float delay = 0f, bool ignoreListenerPause = false)
	{
		AudioClip clip = GetAudioClip(name);
		if (clip == null)
		{
			return;
		}
		if (delay > 0f)
		{
			StartCoroutine(PlayLater(name, volume, pitch, delay, ignoreListenerPause));
			return;
		}
		AudioSource source = _fxSources.Find(s => !s.isPlaying);
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			_fxSources.Add(source);
		}
		source.mute = _fxMuted;
		source.pitch = pitch;
		source.ignoreListenerPause = ignoreListenerPause;
		source.PlayOneShot(clip, volume);
	}

	IEnumerator PlayLater(string name, float volume, float pitch, float delay, bool ignoreListenerPause)
	{
		yield return new WaitForSeconds(delay);
		FXPlayOneShot(name, volume, pitch, 0f, ignoreListenerPause);
	}

	public void PlayRandomFXOneShot(string[] names, bool ignoreListenerPause)
	{
		PlayRandomFXOneShot(names, 1f, 1f, 0f, ignoreListenerPause);
	}

	public void PlayRandomFXOneShot(string[] names, float volume = 1f, float pitch = 1f, float delay = 0f, bool ignoreListenerPause = false)
	{
		FXPlayOneShot(names[Random.Range(0, names.Length)], volume, pitch, delay, ignoreListenerPause);
	}

	public void ChangeMusic(string name)
	{
		AudioClip clip = GetAudioClip(name);
		if (clip == _musicSource.clip && _musicSource.isPlaying)
		{
			return;
		}
		_musicSource.clip = clip;
		_musicSource.Play();
	}

	public void MuteMusic()
	{
		_musicSource.mute = true;
	}

	public void UnMuteMusic()
	{
		_musicSource.mute = false;
	}

	public void MuteFX()
	{
		SetFXMute(true);
	}

	public void UnMuteFX()
	{
		SetFXMute(false);
	}

	void SetFXMute(bool mute)
	{
		_fxMuted = mute;
		foreach (AudioSource source in _fxSources)
		{
			source.mute = mute;
		}
	}

	public void SetEffectFloat(string name, float value)
	{
		if (audioMixer != null)
		{
			audioMixer.SetFloat(name, value);
		}
	}
}
