/*
 * Gives the ball impact sounds and mirrors its visibility to clients. A collision picks a sound by
 * the other object's tag. Each sound category has a 0.2 second cooldown, and impact strength is
 * the squared relative speed times the summed masses. The server writes a synced visible flag when
 * the ball is enabled or disabled. Each frame, pure clients compare that flag with their local one
 * and toggle the sprite renderer and circle collider to match. Without an active network client,
 * one spawn in nineteen gets the alternative sprite and a mass of 10.
 */
using UnityEngine;
using UnityEngine.Networking;
using Utils;
using UnityEngine.UI;


/*
Plays sounds on Hits.
*/
public class Football : NetworkBehaviour
{
	public Sprite alternativeBall;
	/// <summary>
	/// This flag is used only on pure clients, to record what the client currently shows.
	/// </summary>
	bool _currentlyVisibleOnClient;

	[SyncVar]
	bool _visibleOnServer;

	/// <summary>
	/// The timers count down every frame and may go negative. A sound may play at zero or below,
	/// and playing one sets that timer back to 0.2.
	/// </summary>
	private float _groundTimer;
	private float _shoeTimer;
	private float _poleTimer;

	AdvancedSyncTransform _advSyncTransform;
	Rigidbody2D _rigidBody2D;

	// Use this for initialization
	void Start()
	{


		_rigidBody2D = GetComponent<Rigidbody2D>();
		_advSyncTransform = _rigidBody2D.GetComponent<AdvancedSyncTransform>();

		if (!NetworkClient.active)
		{
			System.Random rnd = new System.Random();
			// Next(1, 20) returns 1 to 19, so r equals 5 with a chance of 1 in 19.
			int r = rnd.Next(1, 20);
			if (r == 5)
			{
				GetComponent<SpriteRenderer>().sprite = alternativeBall;
				_rigidBody2D.mass = 10;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		_groundTimer -= Time.deltaTime;
		_shoeTimer -= Time.deltaTime;
		_poleTimer -= Time.deltaTime;

		// A host has both server and client active and is skipped here.
		if (!NetworkServer.active && NetworkClient.active)
		{
			// client == no need for boxcollider and "visible" in sprite rendering, since is SYNCVAR. hides client score spam when ball respawns.
			if (_currentlyVisibleOnClient && !_visibleOnServer)
				HideBallOnClient();
			else if (!_currentlyVisibleOnClient && _visibleOnServer)
				ShowBallOnClient();
		}
	}


	void OnEnable()
	{
		if (NetworkServer.active)
			_visibleOnServer = true;
		if (!NetworkServer.active && NetworkClient.active)
			_currentlyVisibleOnClient = true;

	}
	void OnDisable()
	{
		if (NetworkServer.active)
			_visibleOnServer = false;
		if (!NetworkServer.active && NetworkClient.active)
			_currentlyVisibleOnClient = false;
	}

	/*
	 * Plays a sound depending on the tag of the collided object.
	 * */
	void OnCollisionEnter2D(Collision2D collision)
	{
		var incomingObject = collision.gameObject;

		var incomingRigidbody = incomingObject.GetComponent<Rigidbody2D>();

		// Colliders without a Rigidbody2D produce no sound, whatever their tag.
		if (incomingRigidbody == null)
			return;

		Vector2 ballVelocity = Vector2.zero;
		if (_advSyncTransform != null)
			ballVelocity = _advSyncTransform.GetVelocity();
		else
			ballVelocity = _rigidBody2D.velocity;

		Vector2 vc = incomingRigidbody.velocity - ballVelocity;

		// This holds the squared relative speed. For example, a relative speed of 200 with masses
		// of 10 and 15 gives 40000 × 25 = 1,000,000. That is not above the kick threshold, so a
		// speed of 201 is needed.
		float vcMagnitude = vc.magnitude * vc.magnitude;
		float addMass = incomingRigidbody.mass + _rigidBody2D.mass;

		float magnitude = vcMagnitude * addMass;

		// A weak hit on a car part fails here and falls through, but its tag matches neither later
		// branch, so it stays silent.
		if ((incomingObject.CompareTag("Body") || incomingObject.CompareTag("InvisibleTyre") || incomingObject.CompareTag("Helmet")) && _shoeTimer <= 0 && magnitude > 1000000f)
		{
			AudioManager.Instance.PlayRandomFXOneShot(new string[] { "Football_Kick1", "Football_Kick2" }, 1, 1, 0f);
			_shoeTimer = 0.2f;
			return;
		}
		else if (incomingObject.CompareTag("FootballGoal") && _poleTimer <= 0)
		{
			AudioManager.Instance.FXPlayOneShot("Ylarima");
			AudioManager.Instance.PlayRandomFXOneShot(new string[] { "Crowd_Miss_01", "Crowd_Miss_02" }, 1, 1, 0f);
			_poleTimer = 0.2f;

			return;
		}
		else if (incomingObject.tag.Equals("Ground") && _groundTimer <= 0 && magnitude > 100000000f)
		{
			AudioManager.Instance.PlayRandomFXOneShot(new string[] { "Football_Bounce1", "Football_Bounce2" }, 1, 1, 0f);
			_groundTimer = 0.2f;
			return;
		}
	}


	/*
	 * Makes the appropriate Texture for the client visible again
	 * */
	void ShowBallOnClient()
	{
		GetComponent<SpriteRenderer>().enabled = true;
		GetComponent<CircleCollider2D>().enabled = true;
		_currentlyVisibleOnClient = true;
	}

	/*
	 * Makes the appropriate Texture for the client invisible again
	 * */
	void HideBallOnClient()
	{
		GetComponent<SpriteRenderer>().enabled = false;
		GetComponent<CircleCollider2D>().enabled = false;
		_currentlyVisibleOnClient = false;
	}
}
