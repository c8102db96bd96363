/*
 * Checks trampoline bounce, trigger particle emission and football goal scoring. Colliders are
 * placed by hand, one engine step is run, and contacts are raised through
 * Physics2D.SimulateContact. Ball makes a circle collider of mass 2 at (10, 10), away from the
 * other objects.
 */
using UnityEngine;
using Xunit;

public class ContactTests
{
	static (GameObject, Collider2D, Rigidbody2D) Ball()
	{
		var ball = new GameObject("Ball");
		ball.transform.position = new Vector3(10, 10, 0);
		var body = ball.AddComponent<Rigidbody2D>();
		body.mass = 2;
		return (ball, ball.AddComponent<CircleCollider2D>(), body);
	}

	[Fact]
	public void TrampolineBouncesWhatHitsIt()
	{
		Engine.Reset();
		var pad = new GameObject("Trampoline");
		// The 90° turn makes the 10 by 2 pad stand upright, and its local up (0, 1) becomes (-1,
		// 0). Power 50 therefore gives the velocity (-50, 0) checked below.
		pad.transform.rotation = Quaternion.Euler(0, 0, 90);
		var padCollider = pad.AddComponent<PolygonCollider2D>();
		padCollider.points = new[] { new Vector2(-5, -1), new Vector2(5, -1), new Vector2(5, 1), new Vector2(-5, 1) };
		pad.AddComponent<Trampoline>().power = 50;
		var (ball, ballCollider, body) = Ball();
		Engine.Step();

		Assert.True(Physics2D.SimulateContact(ballCollider, padCollider));
		Assert.Equal(-50f, body.velocity.x, 3);
		Assert.Equal(0f, body.velocity.y, 3);

		// Ignoring the pair stops only the contact between them. The velocity is unchanged, yet
		// the overlap query and the downward ray still find the pad.
		Physics2D.IgnoreCollision(ballCollider, padCollider);
		Assert.False(Physics2D.SimulateContact(ballCollider, padCollider));
		Assert.Equal(-50f, body.velocity.x, 3);
		// A circle of radius 0.5 at the origin overlaps the pad only, since the ball sits at (10,
		// 10).
		Assert.Equal(new[] { padCollider }, Physics2D.OverlapCircleAll(Vector2.zero, 0.5f));
		Assert.Equal(padCollider, Physics2D.Raycast(new Vector2(0, 20), Vector2.down).collider);
	}

	[Fact]
	public void TriggerEmitsAParticleForATaggedVisitor()
	{
		Engine.Reset();
		var sensor = new GameObject("Sensor");
		var sensorCollider = sensor.AddComponent<CircleCollider2D>();
		sensorCollider.isTrigger = true;
		var effect = new GameObject("Effect").AddComponent<ParticleSystem>();
		effect.transform.SetParent(sensor.transform);
		// The effect is a child of the sensor, and only visitors tagged "Player" should make it
		// emit.
		sensor.AddComponent<PlayParticleEffectOnCollision>().collidingTags = new[] { "Player" };
		var (ball, ballCollider, _) = Ball();
		ball.tag = "Player";
		Engine.Step();

		Assert.True(Physics2D.SimulateContact(sensorCollider, ballCollider));
		Assert.Equal(1, effect.particleCount);
	}

	// Awake has run (singleton registered, lists made) but not Start: the match start-up is not part of this flow.
	static T Dormant<T>(string name) where T : Behaviour
	{
		var g = new GameObject(name);
		// Awake runs on reactivation even though the component is disabled, while OnEnable and
		// Start do not.
		g.SetActive(false);
		var c = g.AddComponent<T>();
		c.enabled = false;
		g.SetActive(true);
		return c;
	}

	[Fact]
	public void BallInTheGoalScoresForThePlayer()
	{
		System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", System.IO.Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		var gameManager = Dormant<GameManager>("GameManager");
		var audio = new GameObject("AudioManager").AddComponent<AudioManager>();
		// Named with the loader's scene-manager name so it can be found by that name. Its
		// slow-motion speed is what Time.timeScale must show after the goal.
		Dormant<FootballScene>(Loader.SCENE_MANAGER_NAME).slowmotionSpeed = 0.5f;
		var (ball, ballCollider, _) = Ball();
		var counter = new GameObject("ScoreCounter").AddComponent<ScoreCounter>();
		counter.ball = ball;
		var goal = new GameObject("Goal").AddComponent<FootballGoal>();
		goal.game = counter;
		var goalCollider = goal.gameObject.AddComponent<CircleCollider2D>();
		goalCollider.isTrigger = true;
		Engine.Step();

		Assert.True(Physics2D.SimulateContact(goalCollider, ballCollider));
		// The goal credits player 1, slows time to 0.5 and plays the "Whistle1" clip through the
		// audio manager.
		Assert.Equal(1, gameManager.footballScore1);
		Assert.Equal(0, gameManager.footballScore2);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Contains(audio.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "Whistle1");
	}
}
