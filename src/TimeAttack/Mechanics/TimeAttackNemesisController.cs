/*
 * Drives a time-attack rival on top of the shared BossController, supplying its health, a
 * one-point damage step and a plain immunity flag, and adding escape and death sequences.
 * SetProperties replaces the kill score and phase; until it is called, 1000 points and phase 0 are
 * used. Escape makes the rival immune, plays the escape clip, runs the escape actions and then
 * destroys the object. Death makes it immune, awards the score to the scene, floats the score
 * above the rival, plays the death clip and runs the death actions, and only then reports the
 * phase defeat before destroying itself.
 */
namespace TimeAttack.Mechanics
{
    using RaidBoss;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using Utils;

    /// <summary>
    /// Controls a rival
    /// </summary>
    public class TimeAttackNemesisController : BossController
    {
        /// <summary>
        /// Target for overhead text to be created
        /// </summary>
        [SerializeField]
        private Transform _overheadTextTarget;

        /// <summary>
        /// Phase this nemesis belongs to
        /// </summary>
        private int _belongsToPhase = 0;

        /// <summary>
        /// Animations control
        /// </summary>
        private TimeAttackNemesisAnimations _animations;

        /// <summary>
        /// Health assigned from inspector
        /// </summary>
        [SerializeField]
        private int _bossHealth = 2;

        /// <summary>
        /// Score earned from killing the boss
        /// </summary>
        private int _killScore = 1000;

        #region Initialization
        /// <summary>
        /// Initialize things
        /// </summary>
        private void Start()
        {
            // This Start replaces the base one as the Unity message, so the base setup is called
            // explicitly before the animation component is looked up.
            base.Start();
            _animations = this.GetComponent<TimeAttackNemesisAnimations>();
        }

        /// <summary>
        /// Sets the properties for the nemesis controller
        /// </summary>
        /// <param name="killScore">Score when you kill this rival</param>
        /// <param name="phaseNemesisBelongs">Which phase this nemesis belongs to</param>
        public void SetProperties(int killScore, int phaseNemesisBelongs)
        {
            // Both values are read only when the rival dies, so calling this any time before death
            // takes effect.
            this._killScore = killScore;
            this._belongsToPhase = phaseNemesisBelongs;
        }
        #endregion

        #region Protected functions
        /// <summary>
        /// Sets its health
        /// </summary>
        /// <returns></returns>
        protected override int GetHealth()
        {
            // Returns the inspector value as is, so each rival prefab carries its own health.
            return _bossHealth;
        }

        /// <summary>
        /// Decreases its health
        /// </summary>
        protected override void DecreaseHealth()
        {
            // Every accepted hit removes exactly one point, whether a car or a bullet struck the
            // rival.
            health -= 1;
        }

        /// <summary>
        /// We don't need to update this class
        /// </summary>
        protected override void Update()
        {
        }

        /// <summary>
        /// We don't need to worry about immunity for this class
        /// </summary>
        protected override void SetImmunity(bool value, bool effect = true)
        {
            // Only the flag is stored; the effect argument is ignored here.
            this.isImmune = value;
        }
        #endregion

        #region Public functions
        /// <summary>
        /// Activates escape
        /// </summary>
        public void ActivateEscape()
        {
            StartFinalEscape();
        }

        /// <summary>
        /// Starts the final escape process
        /// </summary>
        protected override void StartFinalEscape()
        {
            // Immunity comes first, so the hit area drops any collision that lands while the
            // escape runs.
            this.SetImmunity(true);
            if (this._animations != null)
            {
                this._animations.PlayEscapeAnimation();
            }

            this.FinalEscapeCoroutine = StartCoroutine(DoFinalEscape());
        }

        /// <summary>
        /// Performs the final escape actions
        /// </summary>
        /// <returns>Nothing</returns>
        IEnumerator DoFinalEscape()
        {
            // Waits for every escape action to finish before the object is removed.
            yield return StartCoroutine(ActionLoop(FinalEscapeActions, false, false));
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Executes death actions
        /// </summary>
        /// <returns>Nothing</returns>
        protected override IEnumerator DoDeathActions()
        {
            // Immune before anything else, so hits arriving during the death sequence are ignored
            // by the hit area and the score cannot be awarded twice.
            this.SetImmunity(true, false);
            bossSounds.PlaySound(BossSounds.BossSound.Death);
            // If the scene object lacks a TimeAttackScene component, only the score and the phase
            // report are skipped; the animation and destruction still happen.
            TimeAttackScene sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<TimeAttackScene>();
            if (sceneScript != null)
            {
                sceneScript.GiveScoreFromNemesisKill(this._killScore);
            }

            stopActions();
            this.CreateOverheadScore();
            if (this._animations != null)
            {
                this._animations.PlayDeathAnimation();
            }

            // The death clip and the death actions run together, and this waits until the actions
            // finish.
            yield return StartCoroutine(ActionLoop(DeathActions, false, false));

            if (sceneScript != null)
            {
                // The phase defeat is reported only after the death actions finish, so the scene
                // learns of it once the sequence is over.
                sceneScript.KillNemesis(this._belongsToPhase);
            }

            Destroy(this.gameObject);

            // The object is already queued for destruction, so this final yield only ends the
            // coroutine.
            yield return null;
        }

        /// <summary>
        /// Overhead text to show the score you earned from the kill
        /// </summary>
        private void CreateOverheadScore()
        {
            // Without a target no score text appears, though the score has already been awarded.
            // With a target, the large floating-score prefab is spawned there and its child named
            // Text shows the kill score, for example 1000 as "1000".
            if (this._overheadTextTarget != null)
            {
                // instantiate points above car
                GameObject scoreObject = Instantiate(Resources.Load("Level Items/TimeAttackOverHeadScoreLarge"), this._overheadTextTarget.position, Quaternion.identity) as GameObject;

                // set font text
                scoreObject.transform.Find("Text").GetComponent<Text>().text = this._killScore + string.Empty;
            }
        }
        #endregion
    }
}
