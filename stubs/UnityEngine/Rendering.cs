// Stand-in for the Unity engine (UnityEngine core rendering and ParticleSystemModule): renderers, cameras and
// particle systems that keep their state (sprite, colour, sorting, positions, particles, playing) and draw nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material _material;
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get => _material; set => _material = value; }
		public Material material
		{
			get
			{
				if (_material != null && !instanced) { _material = Object.Instantiate(_material); instanced = true; }
				return _material;
			}
			set { _material = value; instanced = true; }
		}
		bool instanced;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];
		public int positionCount { get => positions.Length; set => System.Array.Resize(ref positions, value); }
		public void SetPositions(Vector3[] positions) => System.Array.Copy(positions, this.positions, System.Math.Min(positions.Length, this.positions.Length));
	}

	public sealed class TrailRenderer : Renderer { }

	public sealed class ParticleSystemRenderer : Renderer
	{
		public Material trailMaterial { get; set; }
	}

	public sealed class ParticleSystem : Component
	{
		readonly List<Particle> particles = new List<Particle>();
		bool playing, emitting, awakePlayed;
		internal bool playOnAwake = true, loop = true, emissionEnabled = true, trailsEnabled;
		internal int maxCount = 1000;
		internal float startLifetime = 5, duration = 5, elapsed;
		internal MinMaxCurve speed = new MinMaxCurve(5), rateOverTime = new MinMaxCurve(10);
		public Color startColor { get; set; } = Color.white;
		public float startSize { get; set; } = 1;
		public float startSpeed { get => speed.constantMax; set => speed = new MinMaxCurve(value); }
		public float emissionRate { get => rateOverTime.constantMax; set => rateOverTime = new MinMaxCurve(value); }
		public bool enableEmission { get => emissionEnabled; set => emissionEnabled = value; }
		public int maxParticles { get => maxCount; set => maxCount = value; }
		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);
		public TrailModule trails => new TrailModule(this);
		public bool isPlaying => playing;
		public int particleCount => particles.Count;

		IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in Family(withChildren)) { if (!p.emitting) p.elapsed = 0; p.playing = p.emitting = true; }
		}
		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem p in Family(withChildren)) { p.emitting = false; p.playing = p.particles.Count > 0; }
		}
		public bool IsAlive(bool withChildren = true) => Family(withChildren).Any(p => p.playing);
		public void Emit(int count)
		{
			for (int i = 0; i < count && particles.Count < maxCount; i++)
				particles.Add(new Particle { position = transform.position, startLifetime = startLifetime, remainingLifetime = startLifetime });
		}
		public int GetParticles(Particle[] buffer)
		{
			int n = System.Math.Min(buffer.Length, particles.Count);
			particles.CopyTo(0, buffer, 0, n);
			return n;
		}
		public void SetParticles(Particle[] buffer, int size)
		{
			particles.Clear();
			particles.AddRange(buffer.Take(System.Math.Min(size, maxCount)).Where(p => p.remainingLifetime > 0));
		}
		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			foreach (ParticleSystem p in Family(withChildren))
			{
				if (restart) { p.particles.Clear(); p.elapsed = 0; p.playing = p.emitting = true; }
				p.Age(t);
			}
		}
		/// <summary>
		/// Ageing only moves and expires existing particles and ends a finished non-looping run;
		/// nothing is spawned at the emission rate here, while Unity emits over time while the
		/// system plays.
		/// </summary>
		void Age(float t)
		{
			for (int i = particles.Count - 1; i >= 0; i--)
			{
				Particle p = particles[i];
				p.remainingLifetime -= t;
				p.position += p.velocity * t;
				if (p.remainingLifetime <= 0) particles.RemoveAt(i); else particles[i] = p;
			}
			if (emitting && !loop && (elapsed += t) >= duration) emitting = false;
			if (!emitting && particles.Count == 0) playing = false;
		}
		internal override void EngineUpdate()
		{
			if (!awakePlayed) { awakePlayed = true; if (playOnAwake) Play(false); }
			Age(Time.deltaTime);
		}

		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float rotation { get; set; }
			public float startLifetime { get; set; }
			public float remainingLifetime { get; set; }
		}

		public struct MinMaxCurve
		{
			public float constantMax { get; set; }
			public MinMaxCurve(float constant) { constantMax = constant; }
		}

		public struct MainModule
		{
			readonly ParticleSystem ps;
			internal MainModule(ParticleSystem ps) { this.ps = ps; }
			public int maxParticles { get => ps.maxCount; set => ps.maxCount = value; }
			public float duration { get => ps.duration; set => ps.duration = value; }
			public MinMaxCurve startSpeed { get => ps.speed; set => ps.speed = value; }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem ps;
			internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
			public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
			public MinMaxCurve rate { get => ps.rateOverTime; set => ps.rateOverTime = value; }
		}

		public struct TrailModule
		{
			readonly ParticleSystem ps;
			internal TrailModule(ParticleSystem ps) { this.ps = ps; }
			public bool enabled { get => ps.trailsEnabled; set => ps.trailsEnabled = value; }
		}
	}

	public class Camera : Behaviour
	{
		Matrix4x4? projection;
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
		public float orthographicSize { get; set; } = 5;
		public float depth { get; set; }
		public Matrix4x4 projectionMatrix
		{
			get => projection ?? Matrix4x4.Scale(new Vector3(1 / (orthographicSize * Screen.width / Screen.height), 1 / orthographicSize, -2 / (1000 - 0.3f)));
			set => projection = value;
		}
		public void ResetProjectionMatrix() => projection = null;
		public void ResetWorldToCameraMatrix() { }
	}

	public sealed class GL
	{
		public static bool invertCulling { get; set; }
	}
}
