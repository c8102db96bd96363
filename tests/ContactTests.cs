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
		pad.transform.rotation = Quaternion.Euler(0, 0, 90);
		var padCollider = pad.AddComponent<PolygonCollider2D>();
		padCollider.points = new[] { new Vector2(-5, -1), new Vector2(5, -1), new Vector2(5, 1), new Vector2(-5, 1) };
		pad.AddComponent<Trampoline>().power = 50;
		var (ball, ballCollider, body) = Ball();
		Engine.Step();

		Assert.True(Physics2D.SimulateContact(ballCollider, padCollider));
		Assert.Equal(-50f, body.velocity.x, 3);
		Assert.Equal(0f, body.velocity.y, 3);

		Physics2D.IgnoreCollision(ballCollider, padCollider);
		Assert.False(Physics2D.SimulateContact(ballCollider, padCollider));
		Assert.Equal(-50f, body.velocity.x, 3);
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
		sensor.AddComponent<PlayParticleEffectOnCollision>().collidingTags = new[] { "Player" };
		var (ball, ballCollider, _) = Ball();
		ball.tag = "Player";
		Engine.Step();

		Assert.True(Physics2D.SimulateContact(sensorCollider, ballCollider));
		Assert.Equal(1, effect.particleCount);
	}
}
