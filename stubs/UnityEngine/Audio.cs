// Stand-in for the Unity engine (UnityEngine.AudioModule, UnityEngine.Audio): audio sources, clips and mixers that
// keep their state (clip, volume, pitch, loop, group, playing); no sound device is opened, and a clip that does not
// loop (a blank placeholder of no length) ends once it has played.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal float length;
	}

	public class AudioBehaviour : Behaviour { }

	public sealed class AudioSource : AudioBehaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public AudioMixerGroup outputAudioMixerGroup { get; set; }
		public bool isPlaying { get; private set; }
		AudioClip current;
		bool awakePlayed;
		float time;
		public void Stop() => isPlaying = false;
		public void Play()
		{
			if (clip == null) return;
			current = clip;
			isPlaying = true;
			time = 0;
		}
		internal override void EngineUpdate()
		{
			if (!awakePlayed) { awakePlayed = true; if (playOnAwake) Play(); }
			else if (isPlaying && !loop && (time += Time.unscaledDeltaTime * System.Math.Abs(pitch)) >= current.length) isPlaying = false;
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }

	public class AudioMixer : Object
	{
		readonly AudioMixerGroup[] groups;
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

		// Stand-in only: a mixer with the named groups ("Master" when none is named).
		public AudioMixer(params string[] groupNames)
		{
			groups = (groupNames.Length == 0 ? new[] { "Master" } : groupNames).Select(n => new AudioMixerGroup { name = n }).ToArray();
		}
		public AudioMixerGroup[] FindMatchingGroups(string subPath) => groups.Where(g => g.name.Contains(subPath)).ToArray();
		public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
	}
}
