/*
 * Spawns saw-blade prefabs at SpawnLocations in timed waves, with optional flipping, rotation and
 * spawn sounds. Each repeat chooses an order of locations: shuffled, as stored, or sometimes
 * reversed. It then spawns SpawnAmount blades one by one, cycling through the locations and
 * waiting TimeBetweenSpawns after each. Blades are parented under this object or under the level.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RaidBoss;

namespace RaidBoss
{
	public class BossSawBladeAttack : BossComponent
	{
		public BossSawBladeAttack()
		{
			SpawnLocations = new List<Vector2>();

			flipped = new List<bool>();
			rotation = new List<float>();

			SpawnAmount = 3;
			TimeBetweenSpawns = 5;

			repeats = 1;

			volume = 0.3f;
			secondaryVolume = 0.3f;

			objects = new List<GameObject>();
		}

		[Header( "Spawn items as childs under this object or under level transform" )]
		[SerializeField]
		private bool spawnObjectsAsChilds;
		[SerializeField]
		private GameObject BossSawBlade;
		[SerializeField]
		private bool SwitchOrderBackwardsRandomly;
		[SerializeField]
		private List<Vector2> SpawnLocations;
		[SerializeField]
		private List<bool> flipped;
		[SerializeField]
		private List<float> rotation;
		[SerializeField]
		private bool useRotationsRandomly;
		[SerializeField]
		private int SpawnAmount;
		[SerializeField]
		private bool spawnInRandomOrder;
		[SerializeField]
		private float TimeBetweenSpawns;
		[SerializeField]
		private int repeats;
		[SerializeField]
		private float timeBetweenrepeats;
		[SerializeField]
		private string[] SpawnsoundEffect;
		[SerializeField]
		private float soundEffectDelay;
		[SerializeField]
		private float volume;
		[SerializeField]
		private string[] SecondarySoundEffect;
		[SerializeField]
		private float SecondarySoundEffectDelay;
		[SerializeField]
		private float secondaryVolume;
		private List<GameObject> objects;

		private void playSound()
		{
			SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot( SpawnsoundEffect, volume, 1f + UnityEngine.Random.Range( -0.1f, 0.1f ), 0f );
		}

		private void playSound2()
		{
			SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot( SecondarySoundEffect, secondaryVolume, 1f + UnityEngine.Random.Range( -0.1f, 0.1f ), 0f );
		}

		protected override IEnumerator ComponentsCoroutine( float duration = -1 )
		{
			int repeatsLeft = repeats;

			while ( repeatsLeft > 0 )
			{
				repeatsLeft--;

				List<Vector2> locationsToSpawnTo = new List<Vector2>();

				if ( spawnInRandomOrder )
				{
					// Sorting by a fresh random value per element gives a shuffled copy, while
					// flipped and rotation stay in their stored order.
					locationsToSpawnTo = (from x in SpawnLocations orderby UnityEngine.Random.value select x).ToList();
				}
				else
				{
					// This is the stored list itself, not a copy. Reverse therefore changes
					// SpawnLocations, flipped and rotation for every later repeat and activation.
					locationsToSpawnTo = SpawnLocations;

					if ( SwitchOrderBackwardsRandomly && UnityEngine.Random.Range( 0, 100 ) < 50 )
					{
						locationsToSpawnTo.Reverse();
						flipped.Reverse();
						rotation.Reverse();
					}
				}

				int i = 0;
				int spawnCounter = 0;

				while ( spawnCounter < SpawnAmount )
				{
					Vector3 spawnVector = Vector3.zero;

					// SpawnLocations must hold at least one point, or this index throws. With 2
					// locations and SpawnAmount 3, blades go to locations 0, 1, 0.
					spawnVector = (Vector3)locationsToSpawnTo[i];
					int locationIndex = i;
					i++;
					if ( i >= locationsToSpawnTo.Count )
						i = 0;

					GameObject temp = (GameObject)GameObject.Instantiate( BossSawBlade, (Vector3)spawnVector, Quaternion.identity );
					// flipped and rotation are read at the index of the location just used.
					if ( flipped.Count > locationIndex && flipped[locationIndex] )
					{
						Vector3 theScale = temp.transform.localScale;
						theScale.x *= -1;
						temp.transform.localScale = theScale;
					}

					// A random entry is used when useRotationsRandomly is set or rotation has no
					// entry at locationIndex. An empty list leaves the blade unrotated.
					if ( !useRotationsRandomly && rotation.Count > locationIndex )
						temp.transform.Rotate( new Vector3( 0, 0, rotation[locationIndex] ) );
					else if ( rotation.Count > 0 )
						temp.transform.Rotate( new Vector3( 0, 0, rotation[UnityEngine.Random.Range( 0, rotation.Count )] ) );

					yield return null;

					// After one frame the blade is moved back to the spawn point and then
					// parented. Assigning transform.parent keeps its world position.
					temp.transform.position = spawnVector;

					if ( spawnObjectsAsChilds )
					{
						temp.transform.parent = this.transform;
					}
					else
					{
						temp.transform.parent = BaseScene.instance.Level.transform;
					}

					// Invoke calls methods by name, so renaming playSound or playSound2 silently
					// stops these sounds. Both vary pitch by up to 10 percent either way.
					if ( SpawnsoundEffect.Length > 0 )
						Invoke( "playSound", soundEffectDelay );

					if ( SecondarySoundEffect.Length > 0 )
						Invoke( "playSound2", SecondarySoundEffectDelay );

					yield return new WaitForSeconds( TimeBetweenSpawns );

					spawnCounter++;
				}

				// Waits only the part of timeBetweenrepeats not already waited after the last
				// spawn. A spawn gap of 5 and a repeat gap of 8 add 3 seconds; a repeat gap under
				// 5 adds nothing.
				yield return new WaitForSeconds( Mathf.Max( timeBetweenrepeats - TimeBetweenSpawns, 0.0f ) );
			}
		}
	}
}
