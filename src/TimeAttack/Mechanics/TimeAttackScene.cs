/*
 * Runs one round of the fuel-timed arena mode: fuel drains every frame, and the round ends when
 * fuel runs out or the player's helmet is hit. RestartRound loads settings, resets counters,
 * spawns the player car and starts the first phase. From then on Update drives the per-phase
 * spawning and the state machine. Phase changes go through the PhaseFinished state, which starts
 * PrepareNewPhase. Pickups raise the fuel through addEnergy, and overfilling the tank starts the
 * doStreak coroutine. Kills reported to HandleHits add to the score. On death, handlePlayerDeath
 * sends whole-round and current-phase counters to EndRound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using UnityEngine.UI;

namespace TimeAttack.Mechanics
{
	public class TimeAttackScene : BaseScene
	{
		/// <summary>
		/// Round lifecycle. Running is reached from StartTimeAttackPhase. A phase end sets
		/// PhaseFinished, which Update turns into PreparingNextPhase by starting PrepareNewPhase,
		/// and TimeAttackFinished is set only on player death.
		/// </summary>
		private enum State
		{
			NotStarted = 0,
			Running = 1,
			PhaseFinished = 2,
			PreparingNextPhase = 3,
			TimeAttackFinished = 4
		}

		private int timeAttackScore;

		/// <summary>
		/// Current fuel in seconds. It drops by Time.deltaTime each frame outside a streak, and the
		/// player dies once it goes below zero.
		/// </summary>
		private float energy;

		/// <summary>
		/// The energy fields below are defaults; whenever a mission is present, Initialize replaces
		/// them with the mission's values.
		/// </summary>
		private float maxEnergy = 45f;

		private float energyFromPickup = 20f;

		private float startEnergy = 30f;

		private float lowEnergyThreshold = 8f;

		/// <summary>
		/// Fraction of maxEnergy above which pickups are scaled by overchargeAreaMultiplier; with
		/// the defaults, 45 * 0.5 = 22.5.
		/// </summary>
		private float overchargeThreshold = 0.5f;

		private float overchargeAreaMultiplier = 0.75f;

		private float streakDuration = 12f;

		private float multiplierDecreasePerStreak = 0.9f;

		/// <summary>
		/// A negative value means no default has been captured yet; ResetTimeAttackSettings stores
		/// the first multiplier here and restores it on later rounds, because each streak shrinks
		/// the live multiplier.
		/// </summary>
		private float overchargeAreaMultiplierDefault = -1f;

		private float spawnTimer;

		private GameObject collectableLayout;

		private int carLayer;

		private int carDifficulty = 1;

		private TimeAttackUI timeAttackUI;

		private bool streakActive;

		private int difficultyThreshold;

		private GameObject collectableItem;

		private UnityEngine.Object streakEffect;

		private int spawnCarsInOrderIndex;

		/// <summary>
		/// A very large time that keeps the phase timeout check in Update false until a spawn sets
		/// this to the current Time.time.
		/// </summary>
		private float timeOutCounter = 9.999999E+06f;

		private Coroutine collectibleCoroutine;

		private Coroutine preparePhaseCoroutine;

		private Coroutine doStreakCoroutine;

		private TimeAttackPhase[] timeAttackPhases;

		private State state;

		/// <summary>
		/// Index into timeAttackPhases, wrapped back by SetPhase. actualPhase below instead counts
		/// phases advanced this round and is reported as the stage reached.
		/// </summary>
		private int currentPhase;

		private int actualPhase;

		private int carsNotSpawnedYet;

		private bool bossStillAlive;

		private bool bossSpawned;

		private Coroutine specialPhase;

		private TimeAttackNemesisController specialNemesis;

		private float defaultPropulsion;

		private bool defaultDirection;

		private PropulsionForceBehaviour propulsion;

		private CarBehavior p1Car;

		private float firstStreakTime;

		private float firstStreakTimer;

		private int streakActivatedCount;

		private int streakModeKills;

		private float streakModeTimer;

		private int spawnedMinionsAmount;

		private int minionsKilled;

		private int spawnedBossesAmount;

		private int bossesKilled;

		private int fuelCollectedAmount;

		/// <summary>
		/// The fields ending in LastStage repeat the round counters but are cleared by
		/// ResetPhaseAnalytics at each new phase, so they describe only the phase the player died
		/// in.
		/// </summary>
		private int streakActivatedCountLastStage;

		private int streakModeKillsLastStage;

		private float streakModeTimerLastStage;

		private int spawnedMinionsAmountLastStage;

		private int minionsKilledLastStage;

		private int spawnedBossesAmountLastStage;

		private int bossesKilledLastStage;

		private int fuelCollectedAmountLastStage;

		private string gameEndReason = "died";

		private GameObject _overHeadLowFuelIndicator;

		/// <summary>
		/// Energy from the previous frame, used by EnergyUpdate so the low-fuel UI toggles only
		/// when the threshold is crossed.
		/// </summary>
		private float oldEnergy;

		public bool StreakActive => streakActive;

		protected override void RestartRound()
		{
			// Order matters here. Initialize must come first so the UI and mission energy settings
			// exist before the reset. FindP1Car must follow LoadPlayerCar, and the indicator needs
			// p1Car.
			base.RestartRound();
			Initialize();
			ResetTimeAttackSettings();
			timeAttackUI.FillProgressBar(SingletonBase<MissionManager>.Instance.Mission);
			LoadPlayerCar();
			FindP1Car();
			CreateOverheadLowFuelIndicator();
			StartTimeAttackPhase(currentPhase);
			collectibleCoroutine = StartCoroutine(PlaceCollectible());
		}

		private void Initialize()
		{
			timeAttackUI = GameObject.Find("Canvas").GetComponent<GameUI>().panelTimeAttackUI.GetComponent<TimeAttackUI>();
			collectableLayout = Level.TimeAttackItemSpawns;
			// Bit mask of the Cars, Helmets and FloatingVehicle layers, used to test whether a
			// pickup spawn is occupied.
			carLayer = ((1 << LayerMask.NameToLayer("Cars")) | (1 << LayerMask.NameToLayer("Helmets")) | (1 << LayerMask.NameToLayer("FloatingVehicle")));
			streakEffect = Resources.Load("Level Items/killStreakEffect");
			if (SingletonBase<MissionManager>.Instance.Mission != null)
			{
				timeAttackPhases = SingletonBase<MissionManager>.Instance.Mission.timeAttackPhase;
				GetEnergySettingsFromMission(SingletonBase<MissionManager>.Instance.Mission);
			}
			else
			{
				// With no mission, the phase array is null; the phase code that follows indexes it
				// without a check.
				timeAttackPhases = null;
			}
			ResetAnalyticsParameters();
		}

		private void GetEnergySettingsFromMission(RuntimeMission mission)
		{
			maxEnergy = mission.TimeAttackMaxEnergy;
			energyFromPickup = mission.TimeAttackEnergyFromPickup;
			startEnergy = mission.TimeAttackStartEnergy;
			lowEnergyThreshold = mission.TimeAttackLowEnergyThreshold;
			overchargeThreshold = mission.TimeAttackOverchargeThreshold;
			overchargeAreaMultiplier = mission.TimeAttackOverchargeAreaMultiplier;
			streakDuration = mission.TimeAttackStreakDuration;
			multiplierDecreasePerStreak = mission.TimeAttackMultiplierDecreasePerStreak;
		}

		private void ResetAnalyticsParameters()
		{
			firstStreakTime = 0f;
			firstStreakTimer = 0f;
			gameEndReason = "died";
			streakActivatedCount = 0;
			streakModeKills = 0;
			streakModeTimer = 0f;
			spawnedMinionsAmount = 0;
			minionsKilled = 0;
			spawnedBossesAmount = 0;
			bossesKilled = 0;
			fuelCollectedAmount = 0;
			ResetPhaseAnalytics();
		}

		private void LoadPlayerCar()
		{
			int p1Car = SingletonBase<MatchSettings>.Instance.P1Car;
			int p1Helmet = SingletonBase<MatchSettings>.Instance.p1Helmet;
			bool p1AIOn = SingletonBase<MatchSettings>.Instance.p1AIOn;
			LoadCar(p1Car, p1Helmet, 1, p1AIOn, Level.SpawnPositionP1);
		}

		private void FindP1Car()
		{
			foreach (CarBehavior car in cars)
			{
				if (car.GetPlayer() == 1)
				{
					p1Car = car;
					break;
				}
			}
		}

		private void CreateOverheadLowFuelIndicator()
		{
			_overHeadLowFuelIndicator = UnityEngine.Object.Instantiate((GameObject)Resources.Load("Level Items/OverHeadLowFuelIndicator"), p1Car.transform.position, Quaternion.identity);
			_overHeadLowFuelIndicator.SetActive(value: false);
			_overHeadLowFuelIndicator.transform.parent = Level.transform;
		}

		private void ResetTimeAttackSettings()
		{
			// The first round stores the multiplier as the default; every later round puts the
			// default back, undoing the decay applied by addEnergy on each streak.
			if (overchargeAreaMultiplierDefault < 0f)
			{
				overchargeAreaMultiplierDefault = overchargeAreaMultiplier;
			}
			else
			{
				overchargeAreaMultiplier = overchargeAreaMultiplierDefault;
			}
			energy = startEnergy;
			timeAttackScore = 0;
			timeAttackUI.resetScore();
			spawnTimer = 0f;
			actualPhase = 0;
			ResetToStartingPhase();
			state = State.NotStarted;
			bossStillAlive = false;
			bossSpawned = false;
			// On the first round p1Car is still null here, because the car is loaded after this
			// reset; forceStopStreak checks for that.
			forceStopStreak();
		}

		private void ResetToStartingPhase()
		{
			if (SingletonBase<MissionManager>.Instance.Mission.timeAttackContinueFromLastReachedPhase)
			{
				// When the mission continues from the last reached phase, the phase index stored
				// in the player's save data is the starting point.
				SetPhase(LoadPhaseFromSaveFile());
			}
			else
			{
				SetPhase(0);
			}
		}

		private int LoadPhaseFromSaveFile()
		{
			return SingletonBase<PlayerDataManager>.Instance.PlayerData.TimeAttackInfo.currentPhase;
		}

		private void Update()
		{
			base.Update();
			if (state == State.Running)
			{
				spawnTimer -= Time.deltaTime;
				// Each phase type has its own spawn logic; all of them share spawnTimer, which is
				// counted down just above.
				switch (timeAttackPhases[currentPhase].timeAttackPhaseType)
				{
				case Utils.TimeAttackPhaseType.Enemies:
					EnemyPhaseUpdate();
					break;
				case Utils.TimeAttackPhaseType.Boss:
					BossPhaseUpdate();
					break;
				case Utils.TimeAttackPhaseType.Special:
					SpecialPhaseUpdate();
					break;
				}
				// Ends the phase TimeOut seconds after timeOutCounter was set. For example, if the
				// last enemy spawned at t=100 and TimeOut is 30, the phase finishes after t=130
				// even if enemies are still alive.
				if (timeAttackPhases[currentPhase].TimeOut > 0 && Time.time > timeOutCounter + (float)timeAttackPhases[currentPhase].TimeOut)
				{
					state = State.PhaseFinished;
					timeOutCounter = 9.999999E+06f;
				}
			}
			if (state == State.PhaseFinished)
			{
				// PrepareNewPhase switches the state to PreparingNextPhase before its first yield,
				// so this starts only once per phase end.
				preparePhaseCoroutine = StartCoroutine(PrepareNewPhase());
			}
			UpdateOverHeadIndicator();
			if (state != State.TimeAttackFinished)
			{
				EnergyUpdate();
				// Counts every frame until the round ends; doStreak copies it into firstStreakTime
				// when the first streak ends.
				firstStreakTimer += Time.deltaTime;
				if (streakActive)
				{
					streakModeTimer += Time.deltaTime;
					streakModeTimerLastStage += Time.deltaTime;
				}
			}
		}

		private void UpdateOverHeadIndicator()
		{
			if (_overHeadLowFuelIndicator.activeSelf)
			{
				_overHeadLowFuelIndicator.transform.position = p1Car.Body.transform.position + Vector3.up * 35f;
			}
		}

		private IEnumerator PrepareNewPhase()
		{
			// The 1 second delay leaves currentPhase unchanged for a moment, which lets
			// specialCoroutine award its survival score for the phase that just ended.
			state = State.PreparingNextPhase;
			yield return new WaitForSeconds(1f);
			actualPhase++;
			SetPhase(currentPhase + 1);
			timeAttackUI.UpdatePhase(currentPhase);
			StartTimeAttackPhase(currentPhase);
			ResetPhaseAnalytics();
		}

		private void ResetPhaseAnalytics()
		{
			streakActivatedCountLastStage = 0;
			streakModeKillsLastStage = 0;
			streakModeTimerLastStage = 0f;
			spawnedMinionsAmountLastStage = 0;
			minionsKilledLastStage = 0;
			spawnedBossesAmountLastStage = 0;
			bossesKilledLastStage = 0;
			fuelCollectedAmountLastStage = 0;
		}

		private void SetPhase(int value)
		{
			currentPhase = value;
			// Indexes past the end loop back by timeAttackLoopBack phases, with at least 1. For
			// example, with 5 phases and a loop-back of 2, index 5 becomes 3. A loop-back of 0
			// keeps repeating the last phase.
			while (currentPhase >= timeAttackPhases.Length)
			{
				currentPhase -= Mathf.Max(SingletonBase<MissionManager>.Instance.Mission.timeAttackLoopBack, 1);
			}
			timeAttackUI.UpdatePhase(currentPhase);
		}

		private void StartTimeAttackPhase(int value)
		{
			TimeAttackPhase timeAttackPhase = timeAttackPhases[value];
			spawnCarsInOrderIndex = 0;
			timeOutCounter = 9.999999E+06f;
			switch (timeAttackPhase.timeAttackPhaseType)
			{
			case Utils.TimeAttackPhaseType.Enemies:
				carsNotSpawnedYet = timeAttackPhase.enemyAmount;
				spawnTimer = 0f;
				break;
			case Utils.TimeAttackPhaseType.Boss:
				bossStillAlive = true;
				bossSpawned = false;
				spawnTimer = 0f;
				break;
			case Utils.TimeAttackPhaseType.Special:
				// The phase's running coroutine is held in specialPhase, which KillNemesis and
				// StopCoroutines use to stop it.
				StopCoroutine(specialCoroutine());
				specialPhase = StartCoroutine(specialCoroutine());
				break;
			}
			state = State.Running;
		}

		private IEnumerator specialCoroutine()
		{
			int j = 0;
			specialNemesis = null;
			// Each special prefab is instantiated in turn. A nemesis controller on the root or a
			// child gets the kill score and the phase index. Otherwise a raid boss component, if
			// present, is run to completion before the next special is spawned. specialNemesis
			// keeps the last nemesis found.
			while (j < timeAttackPhases[currentPhase].timeAttackSpecials.Length)
			{
				GameObject specialObject = UnityEngine.Object.Instantiate(timeAttackPhases[currentPhase].timeAttackSpecials[j], Level.transform);
				TimeAttackNemesisController nemesis = specialObject.GetComponent<TimeAttackNemesisController>();
				if (nemesis == null)
				{
					nemesis = specialObject.GetComponentInChildren<TimeAttackNemesisController>();
				}
				if (nemesis != null)
				{
					nemesis.SetProperties(timeAttackPhases[currentPhase].nemesisKillScore, currentPhase);
					specialNemesis = nemesis;
				}
				else
				{
					RaidBoss.BossComponent raidBossComponents = specialObject.GetComponent<RaidBoss.BossComponent>();
					if (raidBossComponents != null)
					{
						yield return raidBossComponents.RunComponentsCoroutine(-1f);
					}
				}
				j++;
			}
			// Once the survival time is over, the nemesis is told to escape. Half a second later
			// the phase is marked finished, and half a second after that the survival score is
			// added unless the player has died.
			yield return new WaitForSeconds(timeAttackPhases[currentPhase].specialPhaseTimeOut);
			if (specialNemesis != null)
			{
				specialNemesis.ActivateEscape();
			}
			yield return new WaitForSeconds(0.5f);
			state = State.PhaseFinished;
			yield return new WaitForSeconds(0.5f);
			if (state != State.TimeAttackFinished)
			{
				AddScore(timeAttackPhases[currentPhase].specialSurvivalScore);
			}
		}

		public void KillNemesis(int phaseNemesisBelongs)
		{
			// A nemesis from another phase, such as one still escaping after a loop-back, cannot
			// end the current phase. Stopping the coroutine also keeps the survival score from
			// being awarded.
			if (currentPhase == phaseNemesisBelongs)
			{
				StopCoroutine(specialPhase);
				state = State.PhaseFinished;
			}
		}

		public void GiveScoreFromNemesisKill(int killScore)
		{
			// Once the player is dead, kills no longer add score.
			if (state != State.TimeAttackFinished)
			{
				AddScore(killScore);
			}
		}

		private void EnemyPhaseUpdate()
		{
			// The phase is over once every enemy has been spawned and no player-2 car is left
			// alive.
			if (carsNotSpawnedYet <= 0)
			{
				bool flag = false;
				foreach (CarBehavior car in cars)
				{
					if (car.GetPlayer() == 2)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					state = State.PhaseFinished;
				}
			}
			if (state == State.Running && carsNotSpawnedYet > 0 && spawnTimer <= 0f)
			{
				List<Vector3> positions = FindFreeSpawnPositions();
				// When no spawn point is free, the next try comes 0.25 s later instead of after
				// the full spawn interval.
				if (positions.Count == 0)
				{
					spawnTimer = 0.25f;
					return;
				}
				spawnTimer = timeAttackPhases[currentPhase].enemySpawnInterval;
				carsNotSpawnedYet--;
				SpawnEnemyCar(positions, timeAttackPhases[currentPhase].enemyCars, timeAttackPhases[currentPhase].enemyHelmets);
				// The timeout clock starts only when the last enemy has spawned.
				if (carsNotSpawnedYet < 1)
				{
					timeOutCounter = Time.time;
				}
			}
		}

		private void BossPhaseUpdate()
		{
			// HandleHits clears bossStillAlive when the boss is killed, so the phase ends on the
			// next frame.
			if (!bossStillAlive)
			{
				state = State.PhaseFinished;
			}
			else
			{
				if (spawnTimer > 0f)
				{
					return;
				}
				if (!bossSpawned)
				{
					List<Vector3> positions = FindFreeSpawnPositions();
					if (positions.Count == 0)
					{
						spawnTimer = 0.25f;
						return;
					}
					// After the boss spawns, the first minion waits one minion interval.
					spawnTimer = timeAttackPhases[currentPhase].minionSpawnInterval;
					SpawnEnemyCar(positions, new CarID[1] { timeAttackPhases[currentPhase].bossCar }, new HelmetID[1] { timeAttackPhases[currentPhase].bossHelmet }, TimeAttackEnemyType.Boss);
					bossSpawned = true;
					bossStillAlive = true;
					timeOutCounter = Time.time;
					spawnedBossesAmount++;
					spawnedBossesAmountLastStage++;
				}
				else
				{
					List<Vector3> positions = FindFreeSpawnPositions();
					if (positions.Count != 0)
					{
						// An interval of 0.1 s or less turns minion spawning off for this phase.
						if (timeAttackPhases[currentPhase].minionSpawnInterval > 0.1f)
						{
							spawnTimer = timeAttackPhases[currentPhase].minionSpawnInterval;
							SpawnEnemyCar(positions, timeAttackPhases[currentPhase].minionCars, timeAttackPhases[currentPhase].minionHelmets, TimeAttackEnemyType.Minion);
						}
					}
					else
					{
						spawnTimer = 0.25f;
					}
				}
			}
		}

		private void SpecialPhaseUpdate()
		{
			// Blocker cars spawn only if the phase lists any; this phase ends through
			// specialCoroutine or KillNemesis, not here.
			if (timeAttackPhases[currentPhase].specialCars.Length > 0 && spawnTimer <= 0f)
			{
				List<Vector3> list = FindFreeSpawnPositions();
				if (list.Count > 0)
				{
					spawnTimer = timeAttackPhases[currentPhase].specialSpawnInterval;
					SpawnEnemyCar(list, timeAttackPhases[currentPhase].specialCars, timeAttackPhases[currentPhase].specialHelmets, TimeAttackEnemyType.SpecialPhaseBlocker);
				}
				else
				{
					spawnTimer = 0.25f;
				}
			}
		}

		private void EnergyUpdate()
		{
			// Fuel is frozen while a streak is active.
			if (!streakActive)
			{
				energy -= Time.deltaTime;
			}
			timeAttackUI.updateTime(energy, maxEnergy);
			// These checks fire only on the frame the threshold is crossed, by comparing against
			// the previous frame's energy.
			if (energy < lowEnergyThreshold && oldEnergy > lowEnergyThreshold)
			{
				timeAttackUI.setLowfuel(value: true);
				_overHeadLowFuelIndicator.SetActive(value: true);
			}
			if (energy > lowEnergyThreshold && oldEnergy < lowEnergyThreshold)
			{
				timeAttackUI.setLowfuel(value: false);
				_overHeadLowFuelIndicator.SetActive(value: false);
			}
			if (energy < 0f)
			{
				KillPlayer();
				// Marks the end reason for the analytics summary that handlePlayerDeath builds.
				gameEndReason = "timeout";
			}
			oldEnergy = energy;
		}

		private void KillPlayer()
		{
			p1Car.Helmet.GetComponent<HelmetBehavior>().KillPlayer();
		}

		private Vector3 GetFurthestPossiblePoint(List<Vector3> positions, Vector3 target)
		{
			// Keeps the strictly farthest point, so on a tie the earlier one wins. An empty list
			// returns Vector3.zero, which is why every caller checks Count first.
			float num = 0f;
			Vector3 result = Vector3.zero;
			foreach (Vector3 position in positions)
			{
				if (Vector3.Distance(target, position) > num)
				{
					result = position;
					num = Vector3.Distance(target, position);
				}
			}
			return result;
		}

		private void SpawnEnemyCar(List<Vector3> positions, CarID[] carPool, HelmetID[] helmetPool, TimeAttackEnemyType type = TimeAttackEnemyType.Normal)
		{
			Vector3 furthestPossiblePoint = GetFurthestPossiblePoint(positions, p1Car.Helmet.transform.position);
			CarID carId = CarID.None;
			if (carPool.Length > 0)
			{
				// In-order spawning cycles through the pool; with three cars the picks are 0, 1,
				// 2, 0 and so on. StartTimeAttackPhase resets the index to 0 for each phase. An
				// empty pool leaves CarID.None.
				if (timeAttackPhases[currentPhase].spawnEnemiesInOrder)
				{
					if (spawnCarsInOrderIndex >= carPool.Length)
					{
						spawnCarsInOrderIndex = 0;
					}
					carId = carPool[spawnCarsInOrderIndex];
					spawnCarsInOrderIndex++;
				}
				else
				{
					carId = carPool[UnityEngine.Random.Range(0, carPool.Length)];
				}
			}
			int num = 0;
			if (helmetPool.Length > 0)
			{
				num = (int)helmetPool[UnityEngine.Random.Range(0, helmetPool.Length)];
				// A helmet ID of -1 is mapped to helmet 0.
				if (num == -1)
				{
					num = 0;
				}
			}
			// Enemies load as player 2 with AI, at the free point farthest from the player's
			// helmet, so they do not appear right next to the player.
			CarBehavior carBehavior = LoadCar((int)carId, num, 2, ai: true, furthestPossiblePoint);
			TimeAttackCarProperties timeAttackCarProperties = new TimeAttackCarProperties();
			timeAttackCarProperties.type = type;
			switch (type)
			{
			case TimeAttackEnemyType.Normal:
				timeAttackCarProperties.score = timeAttackPhases[currentPhase].killScore;
				break;
			case TimeAttackEnemyType.Minion:
				timeAttackCarProperties.score = timeAttackPhases[currentPhase].minionKillScore;
				break;
			case TimeAttackEnemyType.Boss:
				timeAttackCarProperties.score = timeAttackPhases[currentPhase].bossKillScore;
				break;
			case TimeAttackEnemyType.SpecialPhaseBlocker:
				timeAttackCarProperties.score = timeAttackPhases[currentPhase].specialCarKillScore;
				break;
			}
			carBehavior.TimeAttackProperties = timeAttackCarProperties;
			GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Level Items/CarSpawnEffect_Red"), furthestPossiblePoint, Quaternion.identity);
			// Every spawn whose car differs from the phase's boss car counts as a minion,
			// including normal enemies and special blockers.
			if (carId != timeAttackPhases[currentPhase].bossCar)
			{
				spawnedMinionsAmount++;
				spawnedMinionsAmountLastStage++;
			}
		}

		private IEnumerator PlaceCollectible()
		{
			UnityEngine.Object prefab = Resources.Load("Level Items/FuelPickUp");
			GameObject spawn = FindFreeCollectableSpawn();
			// Polls every 0.25 s until some spawn point is not near the player.
			while (spawn == null)
			{
				yield return new WaitForSeconds(0.25f);
				spawn = FindFreeCollectableSpawn();
			}
			collectableItem = (GameObject)UnityEngine.Object.Instantiate(prefab, spawn.transform.position, Quaternion.identity);
			collectableItem.transform.parent = base.Level.gameObject.transform;
		}

		private GameObject FindFreeCollectableSpawn()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (Transform item in collectableLayout.transform)
			{
				// A spawn point is rejected only when a collider whose parent carries player 1's
				// CarBehavior lies within radius 50; enemy cars nearby do not block it.
				Collider2D[] array = Physics2D.OverlapCircleAll(item.position, 50f, carLayer);
				if (array.Length == 0)
				{
					list.Add(item.gameObject);
					continue;
				}
				bool flag = false;
				Collider2D[] array2 = array;
				foreach (Collider2D collider2D in array2)
				{
					if (collider2D.transform.parent != null)
					{
						CarBehavior component = collider2D.transform.parent.GetComponent<CarBehavior>();
						if (component != null && component.GetPlayer() == 1)
						{
							flag = true;
							break;
						}
					}
				}
				if (!flag)
				{
					list.Add(item.gameObject);
				}
			}
			if (list.Count == 0)
			{
				return null;
			}
			// Picks a random point among those that passed; null when none did, which
			// PlaceCollectible handles by retrying.
			return list[UnityEngine.Random.Range(0, list.Count)];
		}

		public override void ItemCollected(GameObject item)
		{
			addEnergy();
			// If this pickup started a streak, doStreak has already set streakActive before its
			// first yield, so no new pickup is placed now; doStreak places one when the streak
			// ends.
			if (!streakActive)
			{
				collectibleCoroutine = StartCoroutine(PlaceCollectible());
			}
			fuelCollectedAmount++;
			fuelCollectedAmountLastStage++;
		}

		private void addEnergy()
		{
			if (!streakActive && state != State.TimeAttackFinished)
			{
				float num = maxEnergy * overchargeThreshold;
				if (energy + energyFromPickup < num)
				{
					energy += energyFromPickup;
					return;
				}
				float num2 = Mathf.Min(energy + energyFromPickup - num, energyFromPickup);
				energy = Mathf.Max(energy, num);
				energy += num2 * overchargeAreaMultiplier;
				if (energy > maxEnergy)
				{
					energy = maxEnergy;
					// Each streak lowers the multiplier for the rest of the round, so later
					// streaks need more pickups.
					overchargeAreaMultiplier *= multiplierDecreasePerStreak;
					doStreakCoroutine = StartCoroutine(doStreak());
				}
			}
		}

		private void forceStopStreak()
		{
			// Stopping all coroutines also halts pending pickup placement, special phase logic and
			// phase preparation, not only the streak.
			StopCoroutines();
			if (p1Car != null)
			{
				p1Car.Helmet.GetComponent<HelmetBehavior>().SetImmunity(value: false);
			}
			streakActive = false;
			timeAttackUI.SetStreakEffects(value: false);
		}

		private IEnumerator doStreak()
		{
			streakActive = true;
			GameObject killStreakPowerUpEffect = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Level Items/SlowStrike"), p1Car.Body.transform.position - new Vector3(0f, 0f, -30f), Quaternion.identity);
			killStreakPowerUpEffect.transform.parent = base.Level.transform;
			Camera.main.GetComponent<CameraPerlinShake>().shakeScreen();
			float startScale = 1f;
			SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[1] { "timeattack_energy" });
			// Time is frozen for 0.4 s of real time; WaitForSecondsRealtime is needed because
			// scaled waits would not advance while timeScale is 0.
			yield return new WaitForSecondsRealtime(0.05f);
			Time.timeScale = 0f;
			yield return new WaitForSecondsRealtime(0.4f);
			SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[1] { "Jaws Bite" });
			Time.timeScale = 1f;
			float tempTAV = p1Car.tyreAngularVelocity;
			// The original tyre speed is kept in tempTAV and put back when the streak ends.
			p1Car.tyreAngularVelocity *= 1.66f;
			GameObject killStreakMultiplierEffect = (GameObject)UnityEngine.Object.Instantiate(streakEffect, p1Car.Body.transform.position, Quaternion.identity);
			killStreakMultiplierEffect.transform.parent = p1Car.Body.transform;
			timeAttackUI.SetStreakEffects(value: true);
			p1Car.Helmet.GetComponent<HelmetBehavior>().SetImmunity(value: true);
			// With the default duration of 12, the effect blinks for the last 2 s. Fuel is then
			// set back to the overcharge line, 22.5 by default, and immunity lasts a further 1.2
			// s.
			yield return new WaitForSeconds(streakDuration - 2f);
			killStreakMultiplierEffect.GetComponent<Animator>().SetBool("blink", value: true);
			yield return new WaitForSeconds(2f);
			energy = maxEnergy * overchargeThreshold;
			p1Car.tyreAngularVelocity = tempTAV;
			killStreakMultiplierEffect.GetComponent<ParticleSystem>().Stop();
			timeAttackUI.SetStreakEffects(value: false);
			yield return new WaitForSeconds(1.2f);
			p1Car.Helmet.GetComponent<HelmetBehavior>().SetImmunity(value: false);
			streakActive = false;
			// Set only at the first streak's end, so this holds the elapsed time at that streak's
			// end.
			if (streakActivatedCount == 0)
			{
				firstStreakTime = firstStreakTimer;
			}
			streakActivatedCount++;
			streakActivatedCountLastStage++;
			collectibleCoroutine = StartCoroutine(PlaceCollectible());
		}

		private void AddPropulsionModuleToPlayerCar()
		{
			// Reads the player car's propulsion component, adding one with zero force if missing;
			// for an existing one, its force and direction setting are stored.
			foreach (CarBehavior car in cars)
			{
				if (car.GetPlayer() == 1)
				{
					propulsion = car.Body.gameObject.GetComponent<PropulsionForceBehaviour>();
					if (propulsion == null)
					{
						propulsion = car.Body.gameObject.AddComponent<PropulsionForceBehaviour>();
						propulsion.propulsionForce = 0f;
						continue;
					}
					defaultPropulsion = propulsion.propulsionForce;
					defaultDirection = propulsion.UsePropulsionToBothDirections;
				}
			}
		}

		private void handlePlayerDeath()
		{
			// Clearing the flag keeps the death from being handled again on the next HandleHits
			// call.
			_helmet1Hit = false;
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Level Items/PlayerDeathShockWave"), p1Car.Helmet.transform.position, Quaternion.identity);
			gameObject.transform.parent = Level.transform;
			state = State.TimeAttackFinished;
			StopCoroutines();
			if (streakActive)
			{
				forceStopStreak();
			}
			Camera.main.transform.GetComponent<CameraPerlinShake>().shakeScreen();
			UnityEngine.Object.Destroy(collectableItem);
			// The total score adds this round's score to the score already saved in the player's
			// time-attack data.
			TimeAttackInfo timeAttackInfo = SingletonBase<PlayerDataManager>.Instance.PlayerData.TimeAttackInfo;
			List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>
			{
				new KeyValuePair<string, object>("first_streak_time", firstStreakTime.ToString()),
				new KeyValuePair<string, object>("reason", gameEndReason),
				new KeyValuePair<string, object>("total_score", (timeAttackInfo.score + timeAttackScore).ToString()),
				new KeyValuePair<string, object>("time_attack_stage", actualPhase.ToString()),
				new KeyValuePair<string, object>("streak_modes", streakActivatedCount.ToString()),
				new KeyValuePair<string, object>("streak_mode_kills", streakModeKills.ToString()),
				new KeyValuePair<string, object>("streak_mode_duration", streakModeTimer.ToString()),
				new KeyValuePair<string, object>("minions_spawned", spawnedMinionsAmount.ToString()),
				new KeyValuePair<string, object>("minions_killed", minionsKilled.ToString()),
				new KeyValuePair<string, object>("bosses_spawned", spawnedBossesAmount.ToString()),
				new KeyValuePair<string, object>("bosses_killed", bossesKilled.ToString()),
				new KeyValuePair<string, object>("fuel_collected", fuelCollectedAmount.ToString()),
				new KeyValuePair<string, object>("streak_modes_last_stage", streakActivatedCountLastStage.ToString()),
				new KeyValuePair<string, object>("streak_mode_kills_last_stage", streakModeKillsLastStage.ToString()),
				new KeyValuePair<string, object>("streak_mode_duration_last_stage", streakModeTimerLastStage.ToString()),
				new KeyValuePair<string, object>("minions_spawned_last_stage", spawnedMinionsAmountLastStage.ToString()),
				new KeyValuePair<string, object>("minions_killed_last_stage", minionsKilledLastStage.ToString()),
				new KeyValuePair<string, object>("bosses_spawned_last_stage", spawnedBossesAmountLastStage.ToString()),
				new KeyValuePair<string, object>("bosses_killed_last_stage", bossesKilledLastStage.ToString()),
				new KeyValuePair<string, object>("fuel_collected_last_stage", fuelCollectedAmountLastStage.ToString())
			};
			EndRound(gameOver: true, "lose", list);
		}

		protected override void HandleHits()
		{
			if (_helmet1Hit)
			{
				handlePlayerDeath();
			}
			if (_aiHelmetsHit.Count <= 0)
			{
				return;
			}
			foreach (GameObject item in _aiHelmetsHit)
			{
				// The hit helmet's parent is the car object that carries the kill score set in
				// SpawnEnemyCar.
				GameObject obj = item.transform.parent.gameObject;
				TimeAttackCarProperties timeAttackProperties = obj.GetComponent<CarBehavior>().TimeAttackProperties;
				// A boss kill counts only during a boss phase.
				if (timeAttackPhases[currentPhase].timeAttackPhaseType == Utils.TimeAttackPhaseType.Boss && timeAttackProperties.type == TimeAttackEnemyType.Boss)
				{
					bossStillAlive = false;
					bossesKilled++;
					bossesKilledLastStage++;
				}
				if (state != State.TimeAttackFinished)
				{
					AddScore(timeAttackProperties.score);
					if (streakActive)
					{
						streakModeKills++;
						streakModeKillsLastStage++;
					}
					// As in SpawnEnemyCar, any car whose ID differs from the boss car counts as a
					// minion.
					if (obj.GetComponent<CarBehavior>().id != (int)timeAttackPhases[currentPhase].bossCar)
					{
						minionsKilled++;
						minionsKilledLastStage++;
					}
					GameObject obj2 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Level Items/TimeAttackOverHeadScore"), item.transform.position, Quaternion.identity);
					obj2.transform.parent = Level.transform;
					obj2.transform.Find("Text").GetComponent<Text>().text = string.Concat(timeAttackProperties.score, string.Empty);
				}
				// The car is removed after 1 s even when the player is already dead.
				RemoveCar(obj, 1f);
			}
			// When only the player's car is left, the next enemy is spawned after 0.25 s instead
			// of waiting out the current interval.
			if (cars.Count == 1 && timeAttackPhases[currentPhase].timeAttackPhaseType != Utils.TimeAttackPhaseType.Special)
			{
				spawnTimer = 0.25f;
			}
			SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[5]
			{
				"Crowd_Goal_01",
				"Crowd_Goal_02",
				"Crowd_Miss_01",
				"Crowd_Miss_02",
				"CrowdSad"
			}, 0.3f, 1f);
		}

		private void AddScore(int value)
		{
			timeAttackScore += value;
			timeAttackUI.updateScore(timeAttackScore);
			// Keeps the base class's _playerScore in step with this mode's score.
			_playerScore = timeAttackScore;
		}

		private List<Vector3> FindFreeSpawnPositions()
		{
			List<Vector3> list = new List<Vector3>();
			int layerMask = (1 << LayerMask.NameToLayer("Cars")) | (1 << LayerMask.NameToLayer("Helmets")) | (1 << LayerMask.NameToLayer("FloatingVehicle"));
			List<Vector3> freeSpawnPositions = Level.GetFreeSpawnPositions();
			foreach (Vector3 item in freeSpawnPositions)
			{
				// Without spawning above the player, a point needs an empty 60-wide column from 30
				// above it down to 1500 below. For a point at (0, 500), that is x from -30 to 30
				// and y from 530 down to -1000. With it allowed, only a radius of 50 is checked.
				if (Level.allowSpawningAbovePlayer)
				{
					if (Physics2D.OverlapCircleAll(item, 50f, layerMask).Length == 0)
					{
						list.Add(item);
					}
				}
				else if (Physics2D.OverlapAreaAll(new Vector2(item.x - 30f, item.y + 30f), new Vector2(item.x + 30f, item.y - 1500f), layerMask).Length == 0)
				{
					list.Add(item);
				}
			}
			return list;
		}

		private void KillAllRedCars()
		{
			// Kills every player-2 car through its helmet.
			foreach (CarBehavior car in cars)
			{
				if (car.GetPlayer() == 2)
				{
					car.Helmet.GetComponent<HelmetBehavior>().KillPlayer();
				}
			}
		}

		private void StopCoroutines()
		{
			// Each handle is null until its coroutine is first started, so each is checked before
			// stopping.
			if (collectibleCoroutine != null)
			{
				StopCoroutine(collectibleCoroutine);
			}
			if (doStreakCoroutine != null)
			{
				StopCoroutine(doStreakCoroutine);
			}
			if (specialPhase != null)
			{
				StopCoroutine(specialPhase);
			}
			if (preparePhaseCoroutine != null)
			{
				StopCoroutine(preparePhaseCoroutine);
			}
		}
	}
}
