/*
 * Drives transition rivals through Animator bool parameters instead of playing states directly,
 * keeping the base class's one-way leaving guard.
 */
namespace TimeAttack.Mechanics
{
    using UnityEngine;

    /// <summary>
    /// Class controlling transition animations
    /// </summary>
    public class TimeAttackTransitionAnimations : TimeAttackNemesisAnimations
    {
        /// <summary>
        /// Plays escape animation
        /// </summary>
        public override void PlayEscapeAnimation()
        {
            if (this.BossLeavingStarted)
            {
                return;
            }

            this.BossLeavingStarted = true;
            // The configured name is used as a bool parameter, so the Animator's own transitions
            // decide when the clip starts, and nothing here resets the bool.
            this._animator.SetBool(this._escapeAnimation, true);
        }

        /// <summary>
        /// Plays appear animation
        /// </summary>
        public override void PlayAppearAnimation()
        {
            if (this.BossLeavingStarted)
            {
                return;
            }

            // Appear sets its bool without touching the leaving flag, so the bool stays true after
            // escape or death begins; only new appear requests are then blocked.
            this._animator.SetBool(this._appearAnimation, true);
        }

        /// <summary>
        /// Plays death animation
        /// </summary>
        public override void PlayDeathAnimation()
        {
            if (this.BossLeavingStarted)
            {
                return;
            }

            this.BossLeavingStarted = true;
            // Death and escape each set their own bool, and the shared flag keeps the second one
            // from ever being set.
            this._animator.SetBool(this._deathAnimation, true);
        }
    }
}
