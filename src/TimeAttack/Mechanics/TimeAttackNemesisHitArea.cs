/*
 * Turns collisions on a rival's hit area into damage. A living car touching it through a child
 * collider, or a bullet, calls TakeHit on the linked controller. Each accepted hit can then push
 * away rigidbodies within a radius of the contact point, either all of them or only those under a
 * BossController. Nothing counts while the controller is immune, which the controller sets for its
 * escape and death sequences.
 */
namespace TimeAttack.Mechanics
{
    using RaidBoss;
    using UnityEngine;

    /// <summary>
    /// Controls nemesis hitting the player
    /// </summary>
    public class TimeAttackNemesisHitArea : MonoBehaviour
    {
        /// <summary>
        /// Main boss class
        /// </summary>
        [SerializeField]
        private TimeAttackNemesisController _controller;

        /// <summary>
        /// Can the enemy AI boss controller get hurt from other cars?
        /// </summary>
        [SerializeField]
        private bool _canBeDamagedByEnemies;

        /// <summary>
        /// Does an explosion occur when the boss is damaged?
        /// </summary>
        [SerializeField]
        [Header("Explosion effect when hit")]
        private bool _explosionWhenHit;

        /// <summary>
        /// Does the explosion affect boss pieces other than the boss?
        /// </summary>
        [SerializeField]
        private bool _explosionAffectsNonBossPieces;

        /// <summary>
        /// Power of the explosion
        /// </summary>
        [SerializeField]
        private float _explosionPower = 1000f;

        /// <summary>
        /// Power range of the explosion
        /// </summary>
        [SerializeField]
        private float _explosionPowerRandom = 0.25f;

        /// <summary>
        /// Range of which the explosion affects boss pieces
        /// </summary>
        [SerializeField]
        private float _explosionRadius = 100f;

        #region Initialization
        /// <summary>
        /// Get the boss controller reference
        /// </summary>
        private void Start()
        {
            // Falls back to the nearest controller up the hierarchy when none is assigned in the
            // inspector.
            if (this._controller == null)
            {
                this._controller = GetComponentInParent<TimeAttackNemesisController>();
            }
        }
        #endregion

        #region Collisions
        /// <summary>
        /// Handles collisions
        /// </summary>
        /// <param name="coll">Info about collision</param>
        private void OnCollisionEnter2D(Collision2D coll)
        {
            // Immune rivals ignore cars and bullets alike, so a dying or escaping rival takes no
            // further hits.
            if (this._controller.IsImmune)
            {
                return;
            }

            ContactPoint2D[] points = coll.contacts;

            // When hit by a player car
            if (coll.transform.parent != null && coll.transform.parent.CompareTag("Car"))
            {
                // Cars are recognised by their parent's tag, so the collider that touched belongs
                // to a child of the CarBehavior object.
                CarBehavior carBehavior = coll.transform.parent.gameObject.GetComponent<CarBehavior>();
                // Wrecked cars deal no damage.
                if (!carBehavior.alive)
                {
                    return;
                }

                // AI-driven cars deal damage only when the inspector allows it.
                if (!this._canBeDamagedByEnemies && carBehavior.AIControlled)
                {
                    return;
                }

                // No head damage
                if (coll.transform.tag == "Helmet")
                {
                    return;
                }

                TakeHit(points[0].point);
            }

            // When hit by a player bullet
            if (coll.gameObject.CompareTag("Bullet"))
            {
                // A bullet may report no contacts, and the world origin is then used as the
                // explosion centre.
                TakeHit(points.Length == 0 ? Vector2.zero : points[0].point);
            }
        }

        /// <summary>
        /// A hit has been taken
        /// </summary>
        /// <param name="hitPoint">Point of hit</param>
        private void TakeHit(Vector2 hitPoint)
        {
            // Damage is applied before the push, and the push still happens when this hit kills
            // the rival.
            this._controller.TakeHit();
            AddExplosionForce(hitPoint);
        }
        #endregion

        #region Explosion Force
        /// <summary>
        /// Adds an explosion force to the boss
        /// </summary>
        /// <param name="source">Explosion source</param>
        private void AddExplosionForce(Vector2 source)
        {
            // With explosions turned off, the hit still counts and only the push is skipped.
            if (!this._explosionWhenHit)
            {
                return;
            }

            // Every collider in range is gathered, including the rival's own pieces and whatever
            // hit it.
            Collider2D[] others = Physics2D.OverlapCircleAll(source, this._explosionRadius);

            foreach (Collider2D other in others)
            {
                Rigidbody2D rigidbody = other.gameObject.GetComponent<Rigidbody2D>();
                bool correctBossType = false;
                // When non-boss pieces are allowed, any rigidbody in range is pushed; otherwise
                // only objects under some BossController move.
                if (this._explosionAffectsNonBossPieces)
                {
                    correctBossType = true;
                }
                else if (other.gameObject.GetComponentInParent<BossController>())
                {
                    correctBossType = true;
                }

                if (rigidbody != null && correctBossType)
                {
                    // The direction runs from the hit point to each object's position, so pieces
                    // fly outward.
                    Vector2 dir = other.transform.position;
                    dir -= source;

                    // The power is scaled by a random factor; with the defaults of 1000 and 0.25,
                    // the force per unit of mass lies between 750 and 1250.
                    dir = dir.normalized * this._explosionPower * Random.Range(1 - this._explosionPowerRandom, 1 + this._explosionPowerRandom);
                    // Multiplying by mass gives every body the same acceleration whatever its
                    // weight.
                    rigidbody.AddForce(dir * rigidbody.mass);
                }
            }
        }
        #endregion
    }
}
