/*
 * Drives an enemy flying saucer. On spawn, the server or an offline game picks a start side and a
 * hover point, and both reach clients through the sync fields. Update lowers the ship from above
 * the level to that point, then two coroutines sweep it on sine waves around it. When isEvilUfo is
 * set, a timed laser cycle raycasts downward and kills any helmet it touches. The ship takes three
 * bullet hits. A non-fatal hit starts a hiding climb, and after six seconds Update stops all
 * coroutines and replays the descent. The last hit hands the ship to physics and runs an explosion
 * chain that counts one KillBoss for the mission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;
using Utils;

public partial class UfoShipHC : NetworkBehaviour
{
	public GameObject beamObj;
	public bool isEvilUfo;
	public float verticalAmplitude;
	public float horizontalAmplitude;
	public float verticalSpeed;
	public float horizontalSpeed;
	public float initialDescentSpeed;
	public ParticleSystem smokeParticleSystem;
	public GameObject laserContainer;
	public GameObject laserBeamTop;
	public GameObject laser;
	public GameObject laserChargingEffect;
	public GameObject laserGroundHitEffect;
	public GameObject explosionPrefab;
	public PolygonCollider2D polyCollider;
	/// <summary>
	/// Length of one laser cycle. The beam turns on when shootingTimer reaches zero and off once
	/// the timer falls to half this value, so with 16 it burns for 8 seconds.
	/// </summary>
	public float shootDelay = 16f;
	/// <summary>
	/// Counts down in ShootingPattern. Starting at 8, the charge effect shows after 5.6 seconds and
	/// the first beam at 8; each counted hit resets it to shootDelay.
	/// </summary>
	public float shootingTimer = 8f;

	/// <summary>
	/// Picked once in Awake where origo is also set, so every peer starts the horizontal sweep on
	/// the same side.
	/// </summary>
	[SyncVar] bool _startLeft;

	Transform _transform;
	
	bool _moveInSequenceFinished;
	bool _landingSoundPlayed;
	
	bool shooting = false;
	bool laserChargeVisible = false;

	int movementState = 0;
	int hp = 0;

	bool falling = false;

	/// <summary>
	/// Seconds spent in the hiding mode of VerticalMovement; past 6 it requests the reset.
	/// </summary>
	float hidingTime = 0f;
	/// <summary>
	/// VerticalMovement only sets this flag, and Update performs the stop outside the coroutine
	/// that asked for it.
	/// </summary>
	bool stopAllCoroutines = false;
	/// <summary>
	/// Set by each counted hit and cleared only when a descent completes, so at most one hit counts
	/// per descent.
	/// </summary>
	bool immune = false;

	bool exploding = false;
	float explosionTimer = 0f;
	float explosionAngle = 0;
	float explosionCount = 0;
	float explosionRadius = 20f;
	public GameObject ufoBossExplosionTrail;
	public GameObject crashSmoke;
	public GameObject ufoBossExplosionParticles;
	public GameObject ufoBossDamage;
	ParticleSystem _damageParticles;

	/// <summary>
	/// True for the normal hover. A non-fatal hit clears it, which switches VerticalMovement into
	/// the climbing hide.
	/// </summary>
	bool continuousTime = true;

	void Awake()
	{
		_transform = transform;
		
		// Only the server or a game without a client picks the side and records the scene position
		// as origo; clients receive both values.
		if (!NetworkClient.active || NetworkServer.active) {
			// The upper bound is exclusive, so this yields 0 or 1, an even chance.
			int number = UnityEngine.Random.Range (0, 2);
			Network_startLeft = number == 0 ? true : false;
			
			Networkorigo = _transform.position;
		}

		// Starts the ship 30 units above half the level height, at origo's x and z, so that Update
		// can descend it.
		_transform.position = new Vector3 (origo.x, GlobalConstants.LevelHeightInPixels / 2f + 30f, origo.z);

		if (beamObj) {
			beamObj.SetActive (false);
		}

		if (isEvilUfo) {
			hp = 3;
			// A boss ship puts the mission back on its normal car pool and spawn interval;
			// non-fatal hits switch both on again.
			MissionManager.Instance.Mission.UseAlternativeCarPool = false;
			MissionManager.Instance.Mission.UseCustomSpawnInterval = false;
			// The damage particles are parented to the ship and parked far away until a hit moves
			// them to the bullet.
			_damageParticles = Instantiate(ufoBossDamage).GetComponent<ParticleSystem>();
			_damageParticles.transform.parent = this.transform;
			_damageParticles.transform.position = new Vector3 (1000, 0, 0);
			_damageParticles.Stop ();
		}
	}

	void OnDisable ()
	{
		if (beamObj) {
			beamObj.SetActive (false);
		}
	}

	void UNetVersion ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// While paused, neither the descent nor a pending reset is handled.
		if (Time.timeScale == 0f) {
			return;
		}
		
		if (!_landingSoundPlayed) {
			AudioManager.Instance.FXPlayOneShot ("ufo_approaching", 0.35f);
			_landingSoundPlayed = true;
		}

		if (!_moveInSequenceFinished) {
			// MoveTowards lands exactly on origo, so the exact equality check below succeeds on
			// the frame of arrival.
			_transform.position = Vector3.MoveTowards(_transform.position, origo, Time.deltaTime * initialDescentSpeed);

			if (_transform.position.Equals(origo)) {
				if (beamObj) {
					beamObj.SetActive (true);
					AudioManager.Instance.FXPlayOneShot ("ufo_open_beam", 0.05f);
				}
				// The movement coroutines start once per descent; the flag below blocks restarts
				// until a reset clears it.
				StartCoroutine (HorizontalMovement ());
				StartCoroutine (VerticalMovement ());
				_moveInSequenceFinished = true;

				// Start behaviours
				if (isEvilUfo)
				{
					// Arrival ends the immunity left by the previous hit.
					immune = false;
					GameManager gm = GameManager.Instance;
					MissionManager.Instance.Mission.UseAlternativeCarPool = false;
					MissionManager.Instance.Mission.UseCustomSpawnInterval = false;
					AudioManager.Instance.PlayRandomFXOneShot ("AlienRobot_Laugh1", "AlienRobot_Laugh2", "AlienRobot_Laugh3");
					StartCoroutine (ShootingPattern());
				}
			}
		}

		// This reset restores the hover settings and clears the arrival flag. The ship then
		// descends from wherever the climb left it, which restarts movement and, for a boss,
		// shooting.
		if (stopAllCoroutines) {
			stopAllCoroutines = false;
			hidingTime = 0;
			continuousTime = true;
			verticalAmplitude = 10f;
			_moveInSequenceFinished = false;
			base.StopAllCoroutines();
		}
	}
	
	// U_NET - BEGIN FROM HERE
	
	public Vector3 Networkorigo
	{
		get { return origo; }
		[param: In]
		set { SetSyncVar(value, ref this.origo, 1u); }
	}

	/// <summary>
	/// Dirty bit 2 marks this field.
	/// </summary>
	public bool Network_startLeft
	{
		get { return _startLeft; }
		[param: In]
		set { SetSyncVar(value, ref this._startLeft, 2u); }
	}
	
	/// <summary>
	/// The initial state writes both fields unconditionally. Later updates write the dirty mask
	/// once, then only the flagged fields, in the order OnDeserialize reads them. For example, mask
	/// 2 writes 2 and then _startLeft.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		if (forceAll)
		{
			writer.Write(origo);
			writer.Write(_startLeft);
			return true;
		}
		
		bool isModified = false;

		if ((syncVarDirtyBits & 1u) != 0u)
		{
			if (!isModified)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				isModified = true;
			}
			writer.Write(origo);
		}
		if ((syncVarDirtyBits & 2u) != 0u)
		{
			if (!isModified)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				isModified = true;
			}
			writer.Write(_startLeft);
		}

		// The mask is written even when nothing is dirty, because OnDeserialize always reads it.
		if (!isModified) {
			writer.WritePackedUInt32(syncVarDirtyBits);
		}
		
		return isModified;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		if (initialState)
		{
			origo = reader.ReadVector3();
			_startLeft = reader.ReadBoolean();
			return;
		}
		
		// The mask comes first, then origo before _startLeft, matching the write order.
		int num = (int)reader.ReadPackedUInt32();
		if ((num & 1) != 0)
		{
			origo = reader.ReadVector3();
		}
		if ((num & 2) != 0)
		{
			_startLeft = reader.ReadBoolean();
		}
	}
	// U_NET - END ABOVE
	
	IEnumerator VerticalMovement ()
	{
		// Starting at PI, the sine begins at zero and heads negative, so the ship first dips below
		// origo.
		float theta = 1.0f * Mathf.PI;

		while (true) {
			if (continuousTime) {
				theta += Time.deltaTime * verticalSpeed;
			} else {
				// While hiding, the angle advances three times faster until the sine passes 0.8,
				// then freezes there. Meanwhile the amplitude grows by 60 per second up to 300, so
				// the ship climbs about 240 above origo.
				if (Mathf.Sin (theta) <= 0.8f) {
					theta += Time.deltaTime * verticalSpeed * 3f;
				}
				if (Mathf.Sin (theta) > 0) {
					if (verticalAmplitude < 300) {
						verticalAmplitude += Time.deltaTime * 60;
					}
				}

				hidingTime += Time.deltaTime;
				if (hidingTime > 6f) {
					stopAllCoroutines = true;
				}
			}
			
			float value = Mathf.Sin (theta) * verticalAmplitude;
			// The ship is pinned to z 0.
			_transform.position = new Vector3 (_transform.position.x, origo.y + value, 0);
			
			yield return 0;
		}
	}
	
	IEnumerator HorizontalMovement ()
	{
		float theta;
		
		// Start at left or right
		if (_startLeft) {
			// A left start swings toward negative x first, and 0 swings toward positive x.
			theta = Mathf.PI;
		} else {
			theta = 0f;
		}

		while (true) {
			theta += Time.deltaTime * horizontalSpeed;
			
			float value = Mathf.Sin (theta) * horizontalAmplitude;
			// This coroutine writes only x and VerticalMovement writes only y, so they never
			// overwrite each other.
			_transform.position = new Vector3 (origo.x + value, _transform.position.y, 0);
			
			yield return 0;
		}
	}

	void OnCollisionEnter2D (Collision2D coll)
	{
		// A hit counts only for a bullet while the ship is not immune and still alive. It also
		// cancels the laser and charge and restarts the full shoot delay.
		if (isEvilUfo && !immune && coll.gameObject.CompareTag("Bullet") && hp > 0) {
			Debug.Log ("Ufo took a hit");
			hp -= 1;
			HideLaser ();
			HidePreShootinEffect ();
			shootingTimer = shootDelay;

			GameObject explosion = Instantiate (explosionPrefab, coll.transform.position, Quaternion.identity);
			SingletonBase<AudioManager>.Instance.FXPlayOneShot ("Explo_Small_LargeEnergyRifle");

			if (hp > 0) {
				SingletonBase<AudioManager>.Instance.FXPlayOneShot ("AlienRobot_Hurt");
				Vector3 bulletPosition = coll.transform.position;
				Vector3 hangarPosition = this.transform.position;
				Vector3 distanceVector = bulletPosition - hangarPosition;
				// Puts the damage particles 10% of the way from the bullet toward the ship's
				// centre.
				_damageParticles.transform.position = bulletPosition + 0.1f * (hangarPosition - bulletPosition);
				_damageParticles.Play ();

				GameManager gm = GameManager.Instance;
				MissionManager.Instance.Mission.UseAlternativeCarPool = true;
				MissionManager.Instance.Mission.UseCustomSpawnInterval = true;
				continuousTime = false;
			} else {
				// The fatal hit stops everything directly and clears the flag, so Update cannot
				// later stop Explode.
				stopAllCoroutines = false;
				hidingTime = 0;
				continuousTime = true;
				verticalAmplitude = 10f;
				base.StopAllCoroutines();

				Rigidbody2D rb = GetComponent<Rigidbody2D> ();
				// Physics takes over with low gravity, a spin and an impulse toward x = 0; a ship
				// at x 100 gets mass times (-20, 0).
				rb.isKinematic = false;
				rb.gravityScale = 0.2f;
				rb.AddTorque (rb.mass * 800f);

				Vector2 forceDirection = Vector2.zero;
				forceDirection.x = -_transform.position.x;
				rb.AddForce (rb.mass * forceDirection / 5f, ForceMode2D.Impulse);

				_transform.gameObject.layer = 21;

				StartCoroutine (Explode ());
			}
			
			immune = true;
		} else if (isEvilUfo && coll.gameObject.tag.Equals ("Ground")) {
			// The crash sound plays on the first ground contact only.
			if (!exploding) {
				SingletonBase<AudioManager>.Instance.FXPlayOneShot ("Explo_Medium_Vehicle4");
			}
			exploding = true;
		}
	}

	void HidePreShootinEffect()
	{
		laserChargingEffect.SetActive(false);
		laserChargeVisible = false;
	}
	
	void ShowPreShootingEffect()
	{
		laserChargingEffect.SetActive(true);
		laserChargeVisible = true;
		AudioManager.Instance.FXPlayOneShot ("LaserBeam_Charge_Loop1", 0.35f);
	}
	
	void HideLaser()
	{
		laserContainer.SetActive(false);
		shooting = false;
	}
	
	void ShowLaser()
	{
		laserContainer.SetActive(true);
		shooting = true;
	}

	IEnumerator ShootingPattern ()
	{
		while (true) {
			shootingTimer -= Time.deltaTime;

			// Branch order matters: beam off, then the charge at 2.4 seconds left, then firing at
			// zero. Only one branch runs per frame.
			if (shootingTimer <= shootDelay / 2.0f && shooting) {
				HideLaser();
			} else if(shootingTimer <= 2.4f && !laserChargeVisible) {
				ShowPreShootingEffect();
			} else if (shootingTimer <= 0f && !shooting) {
				HidePreShootinEffect();
				ShowLaser();
				shootingTimer = shootDelay;
			}

			if (shooting) {
				// The beam is centred halfway to the first collider below and stretched to that
				// distance, and the ground effect sits 5 above the hit. For example, a top at 200
				// and a hit at 50 give a centre at 125 and a y scale of 150.
				RaycastHit2D hit = Physics2D.Raycast (laserBeamTop.transform.position, Vector2.down);
				if (hit.collider != null) {
					float distance = Mathf.Abs (hit.point.y - laserBeamTop.transform.position.y);
					laser.transform.position = new Vector3 (laser.transform.position.x, laserBeamTop.transform.position.y - (distance / 2), 0);
					laser.transform.localScale = new Vector3 (laser.transform.localScale.x, distance, 1);
					laserGroundHitEffect.transform.position = new Vector2 (laserBeamTop.transform.position.x, laserBeamTop.transform.position.y - distance + 5);
					
					// A helmet is killed on every frame the beam touches it.
					HelmetBehavior hb = hit.collider.gameObject.GetComponent<HelmetBehavior>();
					if (hb != null) {
						hb.KillPlayer ();
					}
				}
			}
			
			yield return 0;
		}
	}

	IEnumerator Explode ()
	{
		// Only the first car whose player is 1 gets an immune helmet before the explosion.
		BaseScene scene = GameObject.Find (Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene> ();
		foreach (CarBehavior c in scene.cars) {
			if (c.GetPlayer() == 1) {
				c.Helmet.GetComponent<HelmetBehavior> ()._immuneHelmet = true;
				break;
			}
		}
		
		SingletonBase<AudioManager>.Instance.FXPlayOneShot ("robotboss_RoBossShutDown");
		
		crashSmoke.SetActive(true);

		// Up to 60 small explosions 0.15 seconds apart, about 9 seconds, cut short once the ship
		// falls to y -150.
		int count = 60;
		while(true)
		{
			if(count <= 0 || _transform.position.y <= -150)
			{
				SingletonBase<AudioManager>.Instance.FXPlayOneShot ("Explo_Medium_Vehicle4", 2f, UnityEngine.Random.Range(0.7f, 1f));

				// Ten trail pieces spread by up to 20 on x are launched upward with random
				// impulses.
				int trailCount = 10;
				while(trailCount > 0)
				{
					trailCount--;
					Vector3 bossPosition = _transform.position;
					bossPosition.x += UnityEngine.Random.Range (-20f, 20f);

					GameObject trail = Instantiate (ufoBossExplosionTrail, bossPosition, Quaternion.identity);
					trail.transform.parent = this._transform;
					trail.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-9000f, 9000f), UnityEngine.Random.Range(30000, 60000)), ForceMode2D.Impulse);
				}

				ParticleSystem ps = Instantiate (ufoBossExplosionParticles, _transform.position, Quaternion.Euler(new Vector3(-90, 0, 0))).GetComponent<ParticleSystem> ();
				ps.transform.parent = this._transform;
				ps.Play ();
				
				// Lets the final effects play for three seconds before the kill is counted.
				yield return new WaitForSeconds (3f);
				
				GameManager gm = GameManager.Instance;
				MissionManager.Instance.IncreaseConditionTypeBy(EndConditionType.KillBoss, 1);
				yield break;
			}
			
			count--;
			
			Vector3 pos = _transform.position + new Vector3 (UnityEngine.Random.Range (-40f, 40f), UnityEngine.Random.Range (-20f, 20f), 0);
			GameObject explosion = Instantiate (explosionPrefab, pos, Quaternion.identity);
			// Parenting to the ship's parent keeps these explosions from following the ship's
			// fall.
			explosion.transform.parent = this._transform.parent;
			SingletonBase<AudioManager>.Instance.FXPlayOneShot ("mine_explosion3", 1f, UnityEngine.Random.Range(0.7f, 1f));
			
			yield return new WaitForSeconds (0.15f);
		}
	}
}
