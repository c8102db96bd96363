/*
 * Plays a rival's appear, escape and death clips on the Animator of the same object, using state
 * names set in the inspector. The shared BossLeavingStarted flag makes escape and death one-way:
 * whichever runs first sets it, and every later request, appear included, returns without playing
 * anything. Subclasses override the three virtual methods to drive the Animator another way while
 * keeping the same guard.
 */
namespace TimeAttack.Mechanics
{
    using UnityEngine;

    /// <summary>
    /// Base class for rival animations
    /// </summary>
    public class TimeAttackNemesisAnimations : MonoBehaviour
    {
        /// <summary>
        /// Has the boss started leaving the scene
        /// </summary>
        protected bool BossLeavingStarted;

        /// <summary>
        /// Animator component
        /// </summary>
        protected Animator _animator;

        /// <summary>
        /// Name of the animation to start
        /// </summary>
        [SerializeField]
        protected string _appearAnimation = "appear";

        /// <summary>
        /// Name of the animation to start
        /// </summary>
        [SerializeField]
        protected string _deathAnimation = "death";

        /// <summary>
        /// Name of the animation to start
        /// </summary>
        [SerializeField]
        protected string _escapeAnimation = "escape";

        /// <summary>
        /// Set things up
        /// </summary>
        private void Start()
        {
            // The Animator is only fetched here, so any Play method called before Start runs would
            // reach a null reference.
            _animator = this.GetComponent<Animator>();
        }

        /// <summary>
        /// Plays escape animation
        /// </summary>
        public virtual void PlayEscapeAnimation()
        {
            // Once escape or death has begun, no other clip is started, so a dying rival cannot
            // switch to escaping or back to appearing.
            if (this.BossLeavingStarted)
            {
                return;
            }

            this.BossLeavingStarted = true;
            this._animator.Play(this._escapeAnimation);
        }

        /// <summary>
        /// Plays appear animation
        /// </summary>
        public virtual void PlayAppearAnimation()
        {
            if (this.BossLeavingStarted)
            {
                return;
            }

            // Appearing leaves the flag unset, so appear can be replayed any number of times until
            // the rival leaves.
            this._animator.Play(this._appearAnimation);
        }

        /// <summary>
        /// Plays death animation
        /// </summary>
        public virtual void PlayDeathAnimation()
        {
            if (this.BossLeavingStarted)
            {
                return;
            }

            // Setting the flag before playing also blocks a later escape request from overriding
            // the death clip.
            this.BossLeavingStarted = true;
            this._animator.Play(this._deathAnimation);
        }
    }
}
