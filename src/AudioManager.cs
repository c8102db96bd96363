/*
 * Plays the game's sounds by name. Clips are loaded once from "Audio/<name>" and kept. Effects
 * play as one-shots on up to 16 AudioSources on this object (a free one, else the busy ones are
 * cut off in turn), with volume, pitch and an optional delay, and if asked only when the same
 * sound is not already playing; a random one-shot picks one of the names. Music loops on its own
 * source and ChangeMusic swaps it by name, starting with basicMusicFile. Effects and music can be
 * muted apart, and start muted when the player turned them off in the settings; a muted source
 * plays at no volume. Mixer parameters are set on audioMixer.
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
	const int MaxFXSources = 16;

	readonly List<AudioSource> _fxSources = new List<AudioSource>();
	int _nextBusySource;
	AudioSource _musicSource;
	bool _fxMuted;

	protected override void OnAwake()
	{
		_musicSource = gameObject.AddComponent<AudioSource>();
		_musicSource.loop = true;
		_musicSource.volume = PlayerPrefs.GetInt("MusicEnabled", 1) == 0 ? 0f : 1f;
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

	public void FXPlayOneShot(string name, bool onlyIfNotPlaying)
	{
		FXPlayOneShot(name, 1f, 1f, 0f, onlyIfNotPlaying);
	}

	public void FXPlayOneShot(string name, float volume = 1f, float pitch = 1f, float delay = 0f, bool onlyIfNotPlaying = false)
	{
		AudioClip clip = GetAudioClip(name);
		if (clip == null)
		{
			return;
		}
		if (delay > 0f)
		{
			StartCoroutine(PlayLater(name, volume, pitch, delay, onlyIfNotPlaying));
			return;
		}
		if (onlyIfNotPlaying && _fxSources.Exists(s => s.isPlaying && s.clip == clip))
		{
			return;
		}
		AudioSource source = _fxSources.Find(s => !s.isPlaying);
		if (source == null && _fxSources.Count < MaxFXSources)
		{
			source = gameObject.AddComponent<AudioSource>();
			_fxSources.Add(source);
		}
		else if (source == null)
		{
			source = _fxSources[_nextBusySource++ % MaxFXSources];
		}
		source.clip = clip;
		source.volume = _fxMuted ? 0f : volume;
		source.pitch = pitch;
		source.Play();
	}

	IEnumerator PlayLater(string name, float volume, float pitch, float delay, bool onlyIfNotPlaying)
	{
		yield return new WaitForSeconds(delay);
		FXPlayOneShot(name, volume, pitch, 0f, onlyIfNotPlaying);
	}

	public void PlayRandomFXOneShot(params string[] names)
	{
		PlayRandomFXOneShot(names, 1f);
	}

	public void PlayRandomFXOneShot(string[] names, bool onlyIfNotPlaying)
	{
		PlayRandomFXOneShot(names, 1f, 1f, 0f, onlyIfNotPlaying);
	}

	public void PlayRandomFXOneShot(string[] names, float volume, float pitch = 1f, float delay = 0f, bool onlyIfNotPlaying = false)
	{
		FXPlayOneShot(names[Random.Range(0, names.Length)], volume, pitch, delay, onlyIfNotPlaying);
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
		_musicSource.volume = 0f;
	}

	public void UnMuteMusic()
	{
		_musicSource.volume = 1f;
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
		if (mute)
		{
			_fxSources.ForEach(s => s.volume = 0f);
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
