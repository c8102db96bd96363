/*
 * Detects when a driver's helmet takes a lethal hit and plays the death. Collisions, trigger
 * zones, water and a height check in Update all lead to KillPlayer, which reports the hit to the
 * scene, marks the car dead and starts the explosion coroutine. Start decides once whether the
 * helmet is hidden (mission flags) or immune (football modes or mission flags). Immunity only
 * blocks collision kills and the Killer check on trigger entry, while water, the stay checks and
 * the kill zone still reach KillPlayer. _isHit and the scene's roundOver gate every path so a
 * driver dies once, and in multiplayer only the server may kill. Meteor, UFO, water, mine and
 * headshot stats are recorded before the kill.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System;
using Firebase.Analytics;

public class HelmetBehavior : MonoBehaviour
{
	public int 					helmetID = -1;
	public Vector2 				jointPosition = new Vector2(0.03670646f, -0.2150278f);
	public bool 				addJointAutomatically = true;
	/// <summary>
	/// Set through SetImmunity; HandleCollisions reads it on the other helmet to decide whether to
	/// kill that driver too.
	/// </summary>
	public bool					_immuneHelmet;

	private BaseScene			_sceneScript;
	private Transform		_myTransform;
	/// <summary>
	/// Set once by KillPlayer and never cleared here, so every later kill path returns early after
	/// the first death.
	/// </summary>
	protected bool 				_isHit = false;
	/// <summary>
	/// These hold layer indices from NameToLayer and are compared directly with GameObject.layer.
	/// </summary>
	private int 					_waterLayerMask;
	private int 					_asteroidLayerMask;
	private int 					_ufoLayerMask;

	protected CarBehavior 			_car;
	/// <summary>
	/// World y below which Update kills the car, filled in by Start.
	/// </summary>
	private float 					_killZoneHeight;
	private bool 					_isServer;
	private GameObject 				immuneEffect;
	/// <summary>
	/// True once DisableHelmet has run, either at Start for an invisible mission helmet or at the
	/// end of the explosion; it stops the DriverBody from spawning.
	/// </summary>
	private bool					_isDisabled = false;

	private void Awake()
	{
		_waterLayerMask = LayerMask.NameToLayer("Water");
		_asteroidLayerMask = LayerMask.NameToLayer("Asteroids");
		_ufoLayerMask = LayerMask.NameToLayer("Ufo");
		_myTransform = GetComponent<Transform> ();
		// The helmet must be a direct child of the car object, because later code uses _car
		// without null checks.
		_car = _myTransform.parent.gameObject.GetComponent<CarBehavior>();		// Car Game object
	}

	protected virtual void Start()
	{
		// Cached once; in a multiplayer match, collision handling and KillPlayer only go on when
		// this is true.
		_isServer = NetworkServer.active;

		var gameManager = GameManager.Instance;
		
		// Half the level height below zero, raised by the default minimum water level; e.g. a
		// height of 1000 and a water level of 50 give -450.
		_killZoneHeight = -Utils.GlobalConstants.LevelHeightInPixels / 2f + Utils.GlobalConstants.DefaultMinWaterLevel;

		// The collision and trigger-entry handlers return early while this is still null.
		_sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();

		// Player 1's invisible flag applies to the human car and player 2's to the AI car.
		if(MissionManager.Instance.Mission != null && MissionManager.Instance.Mission.UseInvisibleHelmetForP1 && !_car.AIControlled)
		{
			DisableHelmet();
		}

		else if(MissionManager.Instance.Mission != null && MissionManager.Instance.Mission.UseInvisibleHelmetForP2 && _car.AIControlled)
		{
			DisableHelmet();
		}

		// Outside missions, a football arena only grants immunity when the game mode is the enum's
		// default value.
		if(MissionManager.Instance.Mission == null && _sceneScript.Level.isFootballArena && MatchSettings.Instance.gameMode == default(Utils.GameMode))
		{
			SetImmunity(true);
		}
		if(MissionManager.Instance.Mission != null && MissionManager.Instance.Mission.UseImmuneHelmetP1 && _car.GetPlayer() == 1)
		{
			SetImmunity(true);
		}

		if(MissionManager.Instance.Mission != null && MissionManager.Instance.Mission.UseImmuneHelmetP2 && _car.GetPlayer() == 2)
		{
			SetImmunity(true);
		}

		if(MatchSettings.Instance.gameMode == Utils.GameMode.Football)
		{
			SetImmunity(true);
		}

		if(NetworkClient.active && gameManager.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football)
		{
			SetImmunity(true);
		}
		
	}

	protected virtual void Update()
	{
		// Kill out of bounds player cars
		if(_myTransform.position.y < _killZoneHeight)
		{
			KillPlayer();
		}
	}
	
	protected virtual void OnCollisionEnter2D(Collision2D collision) 
	{
		if ( _sceneScript == null )
		{
			return;
		}

		// Contact with the object named Dinosaur_Egg never kills the driver.
		if(collision.gameObject.name == "Dinosaur_Egg")
		{
			return;
		}

		//Ignore written collision
		if(collision.gameObject.tag == "SaveCollider")
		{
			return;
		}

		
		// Immune helmets ignore physical collisions entirely, including the stat updates inside
		// HandleCollisions.
		if(!_immuneHelmet)
		{
			if(_isHit || _sceneScript.roundOver) {return;}

			if (MatchSettings.Instance.gameMode == Utils.GameMode.Multiplayer && !_isServer)
			{
				return;
			}

			HandleCollisions(collision.gameObject);
		}

	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if ( _sceneScript == null )
		{
			return;
		}

		// Makes sure that any object other than wheels can't be game - overing
		if(_isHit || _sceneScript.roundOver) {return;}

		// Water is tested before immunity, so an immune helmet still dies in water unless the car
		// is a water vehicle held upright.
		if(other.gameObject.layer == _waterLayerMask)
		{
			HitWater();
		}

		if(_immuneHelmet)
		{
			return;
		}

		if(other.gameObject.tag == "Killer")
		{
			KillPlayer();
		}
	}

	/// <summary>
	/// Turning immunity on with enableEffect spawns a shield effect parented to the helmet, except
	/// when the mission hides this player's helmet. Turning it on with enableEffect false only sets
	/// the flag, and turning it off destroys the current effect.
	/// </summary>
	public void SetImmunity(bool value, bool enableEffect = true)
	{
		_immuneHelmet = value;

		if(enableEffect)
		{
			enableEffect = !CheckInvisibleHelmet();
		}
		
		if(value == true && enableEffect)
		{
			immuneEffect = (GameObject)Instantiate(Resources.Load("Level Items/HelmetShieldEffect") , transform.position, transform.rotation);
			immuneEffect.transform.parent = transform;
		}
		else if(value == false)
		{
			Destroy(immuneEffect);
		}
	}

	/// <summary>
	/// Chooses the flag by player number, while Start chooses it by AI control.
	/// </summary>
	private bool CheckInvisibleHelmet()
	{
		if(MissionManager.Instance.Mission != null && MissionManager.Instance.Mission.UseInvisibleHelmetForP1 && _car.GetPlayer() == 1)
		{
			return true;
		}

		if(MissionManager.Instance.Mission != null && MissionManager.Instance.Mission.UseInvisibleHelmetForP2 && _car.GetPlayer() == 2)
		{
			return true;
		}

		return false;
	}

	private void HandleCollisions(GameObject collidingGameObject)
	{
		//If the collider is hit again after killed, ignore it.
		var hitCar = collidingGameObject.transform.parent.GetComponent<CarBehavior>();
		// Parts of a car that has already died can no longer kill anyone.
		if (hitCar != null && !hitCar.alive) {
			return;
		}

		// Only parts of another car kill, except props and detached parts, which kill even when
		// they share the helmet's parent.
		if ((collidingGameObject.transform.parent != _myTransform.parent || collidingGameObject.CompareTag("Prop") || collidingGameObject.CompareTag("DetachedPart")))
		{
			if (collidingGameObject.layer == _asteroidLayerMask)
			{
				UpdateStats(_asteroidLayerMask);
			}
			else if (collidingGameObject.layer == _ufoLayerMask)
			{
				UpdateStats(_ufoLayerMask);
			}

			// Headshot stats only track bullets fired by player 1. A hit on player 1's own helmet
			// sets the ShootSelf achievement, and a hit on anyone else counts a headshot.
			var bullet = collidingGameObject.GetComponent<BulletBehaviour>();
			if (bullet != null && !MatchSettings.Instance.demoMode && bullet.owner != null && (bullet.owner.GetPlayer() == 1))
			{
				if (_car.GetPlayer() == 1)
				{	
					// player shot self in head
					GameManager.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.ShootSelf, 1);
				}
				else if (!MatchSettings.Instance.demoMode)
				{
					// palyer 1 shot player 2 AI in head
					PlayerDataManager.Instance.PlayerData.statistics.Headshots++;
					if(ResourceManagerMono.Instance.IsVideoRecordingEnabled())
					{
						GameManager.Instance.VideoRecordingManager.metadata.headShots++;
					}
				}
			}

			var mine = collidingGameObject.GetComponent<Mine>();
			if (mine != null && !_car.AIControlled && !MatchSettings.Instance.demoMode)
			{
				GameManager.Instance.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.HitByMine, 1);
			}
			// A helmet-to-helmet hit kills the other driver too unless that helmet is immune, and
			// then this driver dies as well.
			if(collidingGameObject.tag == "Helmet" && collidingGameObject.GetComponent<HelmetBehavior>() != null && !collidingGameObject.GetComponent<HelmetBehavior>()._immuneHelmet)
			{
				collidingGameObject.GetComponent<HelmetBehavior>().KillPlayer();
			}
			KillPlayer();
		}
	}

	void OnTriggerStay2D(Collider2D other)
	{
		// SuperKiller zones call KillPlayer on every frame of contact, ahead of the round checks
		// and regardless of immunity; KillPlayer ignores the repeats.
		if(other.gameObject.tag == "SuperKiller")
		{
			KillPlayer();
		}

		if(_isHit || _sceneScript.roundOver) {return;}
		if(other.gameObject.tag == "Killer")
		{
			KillPlayer();
		}
		

		// A water vehicle survives in water while upright and dies as soon as it tips too far
		// while still touching it.
		if(other.gameObject.layer == _waterLayerMask && _car.isWaterVehicle && IsHitAngleTooSteep() && !_isHit)
		{
			KillPlayer();
		}
	}

	/// <summary>
	/// The scene is told of the hit before _car.alive and _isHit are set, and then the explosion
	/// starts. Subclasses override this to add hit points and call it for the real death.
	/// </summary>
	public virtual void KillPlayer()
	{
		// Multiplayer: Don't let clients kill players
		if ( MatchSettings.Instance.gameMode == Utils.GameMode.Multiplayer && !_isServer ) 
		{
			return;
		}

		if(_isHit || _sceneScript.roundOver) {return;}

		//Halftime check -----------
		_sceneScript.HelmetHit(_car.GetPlayer(), _car.AIControlled, gameObject);
		//--------------------------
		_car.alive = false;
		_isHit = true;

		// Show visual explosion
		StartCoroutine(CharacterExplosionRoutine()); 
	}

	/// <summary>
	/// Makes the sprite fully transparent, turns off the collider so no more hits register, and
	/// deactivates every child.
	/// </summary>
	private void DisableHelmet()
	{
		_isDisabled = true;
		GetComponent<SpriteRenderer>().color = new Color(0,0,0,0);
		GetComponent<Collider2D>().enabled = false;	
	
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The car explodes at once. After 0.4 s the sound plays, the car darkens and its joints are
	/// cut. Then, unless the helmet is hidden, a DriverBody with the head's sprite is spawned and
	/// flung.
	/// </summary>
	private IEnumerator CharacterExplosionRoutine()
	{
		// Blow up the car
		_car.Explode();
		
		yield return new WaitForSeconds(0.4f);
		AudioManager.Instance.FXPlayOneShot("mine_explosion3", 0.5f, UnityEngine.Random.Range(0.7f, 1f));
		// Cutting the joints first makes it look sooo much more better
		_car.DarkenCar();
		_car.CutJoints();


		if(!_isDisabled)
		{
			//Make the characters head explode
			GameObject driverBody = (GameObject)Instantiate(Resources.Load("Level Items/Car Explosions/DriverBody")
															, _myTransform.position	
															, _myTransform.rotation);
			driverBody.transform.parent = BaseScene.instance.Level.transform;
			// The sprite comes from the helmet's first child, so the head sprite must be child 0.
			driverBody.GetComponent<SpriteRenderer>().sprite = _myTransform.GetChild(0).GetComponent<SpriteRenderer>().sprite;

			// Flip the body for players
			if ( _car.GetPlayer() == 2 )
			{
				// Player 2's body is mirrored by negating its x scale.
				driverBody.transform.localScale = new Vector3(-driverBody.transform.localScale.x, driverBody.transform.localScale.y, driverBody.transform.localScale.z);
			}

			yield return null;
			Rigidbody2D rigidBody2D = driverBody.GetComponent<Rigidbody2D>();
			// Inverse of timeScale, so at a timeScale of 0.5 every force below is doubled.
			float fixedTimestep = 1f / Time.timeScale;
			float headForceFactor = 25000;
			// The upward push is mass times a random 25000 to 50000, so the body flies off alike
			// whatever its weight.
			rigidBody2D.AddForce( rigidBody2D.mass * (headForceFactor + UnityEngine.Random.Range(0f, headForceFactor)) * driverBody.transform.up * fixedTimestep);
			// Spin torque is mass times a random value between -50000 and 50000.
			rigidBody2D.AddTorque(rigidBody2D.mass * (headForceFactor) * 2f * UnityEngine.Random.Range(-1f, 1f)* fixedTimestep);
			// GetComponentsInChildren includes the root body, so it also gets the extra random
			// torque and force.
			var rigidbodies = driverBody.GetComponentsInChildren<Rigidbody2D>();
			foreach(var r in rigidbodies)
			{
				r.AddTorque(UnityEngine.Random.Range(-headForceFactor, headForceFactor));
				r.AddForce(new Vector2(UnityEngine.Random.Range(-headForceFactor, headForceFactor), UnityEngine.Random.Range(-headForceFactor, headForceFactor)) * fixedTimestep);
			}

			// Hiding the helmet after the body spawns leaves only the flying body visible.
			DisableHelmet();
			Camera.main.transform.GetComponent<CameraPerlinShake>().ShakeWithPreset("gentle"); // small screen shake on death
		}

		yield return null;
	}

	private void HitWater()
	{
		// Only a water vehicle held upright survives water; any other case counts a water death
		// and kills.
		if(!_car.isWaterVehicle || IsHitAngleTooSteep())
		{
			UpdateStats(_waterLayerMask);
			KillPlayer();
		}
	}

	/// <summary>
	/// Steep means a z rotation strictly between 90 and 270 degrees, i.e. upside down; eulerAngles
	/// reports 0 to 360, so 100 is steep while a tilt of -80 reads as 280 and is not.
	/// </summary>
	private bool IsHitAngleTooSteep()
	{
		Vector3 euler = transform.rotation.eulerAngles;
		if(euler.z > 90 && euler.z < 270)
		{
			return true;
		}

		return false;
	}


	/// <summary>
	/// For human drivers, each cause updates a lifetime stat or an achievement, and any other layer
	/// logs an error. For AI drivers outside demo mode, only water deaths count toward the current
	/// daily challenge.
	/// </summary>
	private void UpdateStats(int killedByLayer)
	{
		if (!_car.AIControlled)
		{
			GameManager gameManager = GameManager.Instance;
			if (gameManager != null)
			{
				if (killedByLayer == _asteroidLayerMask) 
				{
					PlayerDataManager.Instance.PlayerData.statistics.KilledByMeteor++;
					Debug.Log("updated killed by meteor stat");
				} 
				else if (killedByLayer == _waterLayerMask )
				{
					PlayerDataManager.Instance.PlayerData.statistics.KilledByWater++;
					Debug.Log("updated killed by water stat");
				} 
				else if (killedByLayer == _ufoLayerMask)
				{
					gameManager.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.HitByUfo, 1);
				} 
				else 
				{
					Debug.LogError("ERROR!: Couldn't update stats");
				}
			}
		} 
		else if (!MatchSettings.Instance.demoMode)
		{
			if (killedByLayer == _waterLayerMask && GameManager.Instance.CurrentDailyChallenge != null)
			{
				GameManager.Instance.CurrentDailyChallenge.IncreaseConditionTypeBy(Serializer.Mission.EndConditionType.WaterKills, 1);
			}
		}
	}
}
