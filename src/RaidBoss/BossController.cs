/*
 * Runs the boss fight as staged action lists played by coroutines, and reacts to hits reported by
 * the helmet. Start sets and starts the event timer, plays the entrance list once, then hands over
 * to the continuous list, which loops without end. Each hit then kills the boss, sends it on an
 * escape, or plays the after-hit list. Escape and death raise InterruptContinuousLoop, which the
 * continuous loop checks after each action before it exits; an escape restarts the loop when it is
 * done. Update watches the timer for the final escape, and SetImmunity keeps isImmune and the
 * helmet in step.
 */
using System.Collections;
using UnityEngine;

namespace RaidBoss {

[RequireComponent(typeof(BossSounds))]
public class BossController : MonoBehaviour {

	/// <summary>
	/// One step in a stage list. A duration above zero is passed on to the component; otherwise -1
	/// is passed and the component decides. For the immunity, None and Wait types, duration is the
	/// pause in seconds.
	/// </summary>
	[System.Serializable]
	public class BossAction {
		// what part of boss you want to use
		public BossComponent component;
		public float duration = 3f;
		public BossActionType actionType = BossActionType.StartComponentAndWaitItToFinish;
	}

	/// <summary>
	/// How ActionLoop treats a step: WaitItToFinish blocks the list on the component's coroutine,
	/// Continue starts it and moves on at once, RunInDefinately calls Activate, and StopComponent
	/// calls Deactivate. The immunity types toggle immunity and then wait; None behaves exactly
	/// like Wait.
	/// </summary>
	public enum BossActionType {
		None,
		StartComponentAndWaitItToFinish,
		StartComponentAndContinue,
		StartComponentAndRunInDefinately,
		StopComponent,
		ActivateImmunity,
		DeactivateImmunity,
		Wait
	}

	[System.Serializable]
	private class DebugSettings {
		public bool useDebugSettings;
		// health of the main helmet
		public int health = 25;
	}

	// only use these settings in the dev stage
	[SerializeField]
	private DebugSettings debugSettings;

	[SerializeField]
	private GameObject hitStars;
	// health is how much times boss can be hit before its dead
	protected int health = 0;

	// Actions which will be run when boss spawns
	[SerializeField]
	protected BossAction[] EntranceActions;

	// Actions which will and should be looped continously
	[SerializeField]
	protected BossAction[] ContinuousActions;

	// Actions which will be run after boss is hit
	[SerializeField]
	protected BossAction[] AfterHitActions;

	// Escape actions will be run after boss has been hit so many times
	[SerializeField]
	protected BossAction[] EscapeActions;

	// Death actions will run when boss is dead
	[SerializeField]
	protected  BossAction[] DeathActions;

	// FinalEscape actions will run when there is no time left
	[SerializeField]
	protected  BossAction[] FinalEscapeActions;

	// This is how many hits it takes until boss will escape
	[SerializeField]
	int HitsBetweenEscapes = 3;

	/// <summary>
	/// Handles of started coroutines. stopActions and DoEscapeActions stop the entrance and its
	/// action loop; DoEscapeActions stops the old continuous loop before starting a new one.
	/// </summary>
	protected Coroutine EntranceCoroutine;
	private Coroutine EntranceLoopCoroutine;
	protected Coroutine ContinuosCoroutine;
	protected Coroutine AfterHitCoroutine;
	protected Coroutine EscapeCoroutine;
	protected Coroutine DeathCoroutine;
	protected Coroutine FinalEscapeCoroutine;

	protected bool isImmune = false;
	public bool IsImmune {
		get { return isImmune; }
	}
	// EscapeActions will interrupt ContinuousActions
	bool InterruptContinuousLoop = false;

	// Keeps track of hits that boss takes
	int hitsTaken = 0;

	protected BossHelmet bossHelmet = null;
	protected BossSounds bossSounds;

	protected void Start() {
		bossSounds = GetComponent<BossSounds>();
		bossHelmet = GetComponent<BossHelmet>();
		// health is copied from the shared pool once here; after that DecreaseHealth keeps the two
		// in step.
		health = GetHealth();

		CheckDebugSettings ();

		// With no mission the timer falls back to 60 seconds; either way it is running before any
		// action starts.
		if (MissionManager.Instance.Mission != null)
			MissionManager.Instance.SetEventTime(MissionManager.Instance.Mission.WinTime);
		else
			MissionManager.Instance.SetEventTime(60f);

		MissionManager.Instance.ToggleEventTimer(true);


		// With no entrance actions the continuous loop starts at once, and it doesn't start at all
		// if that list is empty too.
		if (EntranceActions == null || EntranceActions.Length == 0)
			StartContinuousActions ();
		else
			// Start boss entrance ONE TIME
			EntranceCoroutine = StartCoroutine (DoEntranceActions ());
	}

	protected virtual void Update() {
		// The final escape starts only while bossHelmet._immuneHelmet is false and the shared pool
		// still has health above zero.
		var eventTime = MissionManager.Instance.EventTime;
		// Start final escape 3 seconds before time is out
		if (eventTime < 3 && !bossHelmet._immuneHelmet && PlayerDataManager.Instance.RaidBossInfo.health > 0)
			StartFinalEscape();
	}

	/// <summary>
	/// Virtual, so a subclass can take its starting health from elsewhere; DecreaseHealth is the
	/// matching hook.
	/// </summary>
	protected virtual int GetHealth() {
		return PlayerDataManager.Instance.RaidBossInfo.health;
	}

	// Start FinalEscape, we are out of time
	protected virtual void StartFinalEscape() {
		// Both boss and player become immune, so no hit or kill lands while the final escape
		// plays; it can't be stopped and doesn't end the mission itself.
		SetImmunity(true, true);
		SetPlayerImmunity(true);
		FinalEscapeCoroutine = StartCoroutine(ActionLoop(FinalEscapeActions));
	}

	private void CheckDebugSettings() {
	}

	// called from Helmet when taking a hit
	public void TakeHit() {
		// Hits while immune are dropped entirely: no effects, no count and no health loss.
		if (isImmune) {
			return;
		}
		if (hitStars != null) {
			Instantiate(hitStars, transform.position, Quaternion.identity);
		}
		bossSounds.PlaySound (BossSounds.BossSound.Damage);
		Camera.main.transform.GetComponent<CameraPerlinShake> ().shakeScreen ();

		// Play boss custom hit effects
		PlayArenaEffects();

		// Example with HitsBetweenEscapes 3: hits one and two play the after-hit list, and hit
		// three resets hitsTaken to 0 and starts an escape. A hit that brings health to 0 starts
		// death instead, whatever the count.
		hitsTaken++;
		DecreaseHealth ();

		// Check if boss is dead
		if (health <= 0) {
			// DIE!!
			DeathCoroutine = StartCoroutine (DoDeathActions());
		}
		else if (hitsTaken % HitsBetweenEscapes == 0) {
			// Lets run away for a while
			hitsTaken = 0;
			EscapeCoroutine = StartCoroutine (DoEscapeActions ());
		}
		else {
			// Some custom actions after hit
			AfterHitCoroutine = StartCoroutine (ActionLoop (AfterHitActions));
		}
	}

	/// <summary>
	/// Lowers the local count and the shared pool by one together, so TakeHit's death check and
	/// Update's pool check agree.
	/// </summary>
	protected virtual void DecreaseHealth() {
		--health;
		PlayerDataManager.Instance.RaidBossInfo.DecreaseHealth(1);
	}

	private void EndMission() {
		MissionManager.Instance.IncreaseConditionTypeBy (global::Utils.EndConditionType.KillBoss);

		PlayerDataManager.Instance.RaidBossDefeated ();

	}

	/// <summary>
	/// Finds the scene manager by name on every hit, and plays effects only when a level is loaded.
	/// </summary>
	private void PlayArenaEffects() {
		BaseScene bs = GameObject.Find (Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene> ();
		if (bs != null && bs.Level != null) {
			bs.Level.PlayArenaEffects ();
		}
	}

	private void StartContinuousActions() {
		if (ContinuousActions == null || ContinuousActions.Length == 0)
			return;
		// Stoppable and looping: it repeats until InterruptContinuousLoop is raised.
		ContinuosCoroutine = StartCoroutine(ActionLoop(ContinuousActions, true, true));
	}

	IEnumerator DoEntranceActions() {
		yield return new WaitForSeconds (0.05f);
		// some custom actions before boss enters
		bossSounds.PlaySound (BossSounds.BossSound.Entrance);

		EntranceLoopCoroutine = StartCoroutine(ActionLoop(EntranceActions));
		yield return EntranceLoopCoroutine;
		// Reached only when the entrance list finishes; if an escape stopped this coroutine, the
		// escape starts the loop instead.
		StartContinuousActions ();
	}

	IEnumerator DoEscapeActions() {
		bossSounds.PlaySound (BossSounds.BossSound.Escape);
		// Tells the running continuous loop to quit after its current action, so it doesn't run
		// alongside the escape list.
		InterruptContinuousLoop = true;
		if (EntranceCoroutine != null)
			StopCoroutine(EntranceCoroutine);
		if (EntranceLoopCoroutine != null)
			StopCoroutine(EntranceLoopCoroutine);

		// The event timer is paused while the boss is away and resumed once the escape list ends.
		MissionManager.Instance.ToggleEventTimer(false);


		yield return StartCoroutine(ActionLoop(EscapeActions));

		if (health <= 0)
			yield break;

		MissionManager.Instance.ToggleEventTimer(true);

		bossSounds.PlaySound (BossSounds.BossSound.Return);

		if (ContinuosCoroutine != null)
			StopCoroutine(ContinuosCoroutine);
		InterruptContinuousLoop = false;
		StartContinuousActions ();
	}

	protected virtual IEnumerator DoDeathActions() {
		// Immunity without the helmet effect blocks further hits during the death sequence.
		SetImmunity(true, false);
		bossSounds.PlaySound (BossSounds.BossSound.Death);

		MissionManager.Instance.ToggleEventTimer(false);

		SetPlayerImmunity(true);
		// hackkiness inc.
		CarBehavior car = GetComponentInParent<CarBehavior>();
		if (car != null)
			car.setController(null);

		// Stop any running loops
		stopActions();
		// Start death actions
		yield return StartCoroutine(ActionLoop(DeathActions));
		// The kill condition is counted and the boss marked defeated only after every death action
		// has finished.
		EndMission();
	}

	protected void stopActions() {
		InterruptContinuousLoop = true;
		if (EntranceCoroutine != null)
			StopCoroutine(EntranceCoroutine);
		if (EntranceLoopCoroutine != null)
			StopCoroutine(EntranceLoopCoroutine);
	}

	private void SetPlayerImmunity(bool immunity) {
		BaseScene bs = GameObject.Find (Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene> ();
		foreach (var car in bs.cars) {
			// reserved for player
			if (car.GetPlayer() == 1) {
				car.Helmet.GetComponent<HelmetBehavior>().SetImmunity(immunity);
				break;
			}
		}
	}

	/// <summary>
	/// With loops false the while body runs once, because islooping takes the value of loops at the
	/// top. With stoppable true the interrupt flag is checked and cleared after each action, and
	/// the coroutine then ends; an action that blocks finishes before the interrupt takes effect.
	/// </summary>
	protected IEnumerator ActionLoop(BossAction[] actions, bool stoppable = false, bool loops = false) {
		if (actions == null || actions.Length == 0)
			yield break;

		bool islooping = true;
		while (islooping) {
			islooping = loops;
			foreach (BossAction action in actions) {
				switch (action.actionType) {
					case BossActionType.StartComponentAndWaitItToFinish:
						// A duration of zero or less is sent as -1, so the component decides how
						// long it runs.
						if (hasComponent(action))
							yield return action.component.RunComponentsCoroutine(action.duration > 0 ? action.duration : -1);
						break;
					case BossActionType.StartComponentAndContinue:
						if (hasComponent(action))
							action.component.RunComponentsCoroutine(action.duration > 0 ? action.duration : -1);
						break;
					case BossActionType.StartComponentAndRunInDefinately:
						if (hasComponent(action))
							action.component.Activate();
						break;
					case BossActionType.StopComponent:
						if (hasComponent(action))
							action.component.Deactivate();
						break;
					case BossActionType.ActivateImmunity:
						SetImmunity(true, true);
						yield return new WaitForSeconds(action.duration);
						break;
					case BossActionType.DeactivateImmunity:
						SetImmunity(false, true);
						yield return new WaitForSeconds(action.duration);
						break;
					case BossActionType.None:
						yield return new WaitForSeconds(action.duration);
						break;
					case BossActionType.Wait:
						yield return new WaitForSeconds(action.duration);
						break;
				}
				if (stoppable && InterruptContinuousLoop) {
					InterruptContinuousLoop = false;
					yield break;
				}
			}
			if (loops)
				yield return null;
		}
	}

	/// <summary>
	/// effect is forwarded to the helmet; death passes false so no immunity effect is shown.
	/// </summary>
	protected virtual void SetImmunity(bool value, bool effect = true) {
		isImmune = value;
		bossHelmet.SetImmunity(value, effect);
	}

	/// <summary>
	/// Steps with no component are skipped with a warning instead of throwing, and the list goes
	/// on.
	/// </summary>
	bool hasComponent(BossAction action) {
		if (action.component == null) {
			Debug.LogWarning ("Some boss action is missing component, ignores action");
			return false;
		}
		return true;
	}
}
}
