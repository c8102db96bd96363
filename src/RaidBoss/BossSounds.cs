/*
 * Plays boss sound effects chosen by the BossSound enum. Each value maps to an inspector list of
 * sound names, and AudioManager plays one at random with pitch between 0.9 and 1.1. Big explosions
 * can instead play every listed name at once. The AudioManager is fetched in Start, so PlaySound
 * needs Start to have run first.
 */
using UnityEngine;
using RaidBoss;

namespace RaidBoss
{
    public class BossSounds : MonoBehaviour
    {
        public enum BossSound { None, Damage, Escape, Death, Return, SmallExplosion, BigExplosion, EnergyShieldHit, Entrance, RocketThrusters }

        [SerializeField]
        private string[] SoundDamage;
        [SerializeField]
        private string[] SoundEscape;
        [SerializeField]
        private string[] SoundDeath;
        [SerializeField]
        private string[] SoundReturn;
        [SerializeField]
        private string[] SoundSmallExplosion;
        [SerializeField]
        private string[] SoundBigExplosion;
        [SerializeField]
        private string[] SoundEnergyShieldHit;
        [SerializeField]
        private string[] SoundEntrance;
        [SerializeField]
        private string[] SoundRocketThrusters;
        /// <summary>
        /// Null until Start runs.
        /// </summary>
        private AudioManager audioManager;
        [Header( "Jos haluu oikein mehustella" )]

        [SerializeField]
        private bool PlayAllBigExplosionsSameTime = true;

        void Start()
        {
            audioManager = SingletonBase<AudioManager>.Instance;
        }

        public void PlaySound( BossSound sound = BossSound.None )
        {
            // Starts empty, so an enum value without a case plays nothing.
            string[] chosenSound = new string[0];
            float volume = 1;

            switch ( sound )
            {
                // None is the default argument and returns without sound.
                case BossSound.None:
                    return;
                case BossSound.Damage:
                    chosenSound = SoundDamage;
                    break;
                case BossSound.Escape:
                    chosenSound = SoundEscape;
                    break;
                case BossSound.Death:
                    chosenSound = SoundDeath;
                    break;
                case BossSound.Return:
                    chosenSound = SoundReturn;
                    break;
                case BossSound.SmallExplosion:
                    chosenSound = SoundSmallExplosion;
                    break;
                case BossSound.EnergyShieldHit:
                    chosenSound = SoundEnergyShieldHit;
                    break;
                case BossSound.Entrance:
                    chosenSound = SoundEntrance;
                    break;
                case BossSound.RocketThrusters:
                    chosenSound = SoundRocketThrusters;
                    break;
                case BossSound.BigExplosion:
                    chosenSound = SoundBigExplosion;

                    // With the flag on, every big-explosion name plays at full volume and the
                    // random pick below is skipped.
                    if ( PlayAllBigExplosionsSameTime )
                    {
                        PlayAllSameTime( chosenSound );

                        return;
                    }
                    break;
                default:
                    break;
            }

            // Null or empty lists are skipped, so an unset sound type stays silent instead of
            // failing.
            if ( chosenSound != null && chosenSound.Length > 0 )
            {
                audioManager.PlayRandomFXOneShot( chosenSound, volume, Random.Range( 0.9f, 1.1f ), 0f );
            }
        }

        public void PlayAllSameTime( string[] sounds )
        {
            // Each name gets its own pitch between 0.9 and 1.1.
            foreach ( var item in sounds )
            {
                audioManager.FXPlayOneShot( item, 1f, Random.Range( 0.9f, 1.1f ), 0f );
            }
        }
    }
}
