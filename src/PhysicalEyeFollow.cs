/*
 * Pulls this rigidbody toward the helmet of player 1's car every physics step, with force growing
 * with distance, mass and _force. Only TimeAttackScene scenes provide the car; elsewhere no force
 * is applied.
 */
using UnityEngine;

public class PhysicalEyeFollow : MonoBehaviour
{
	[SerializeField]
	private float _force = 200.0f;
	CarBehavior _playerCar;

	Rigidbody2D _rigidBody;
	Transform _transform;

	private void Start()
	{
		TimeAttack.Mechanics.TimeAttackScene cast = GameObject.Find( Loader.SCENE_MANAGER_NAME ).GetComponent<TimeAttack.Mechanics.TimeAttackScene>();

		_rigidBody = GetComponent<Rigidbody2D>();
		_transform = transform;

		// Player is not always 0
		if ( cast != null )
		{
			foreach ( CarBehavior item in cast.cars )
			{
				if ( item.GetPlayer() == 1 )
				{
					_playerCar = item.GetComponent<CarBehavior>();
					break;
				}
			}
		}
	}

	private void FixedUpdate()
	{
		if ( _playerCar != null )
		{
			Vector2 direction = (Vector2)_transform.position - (Vector2)_playerCar.Helmet.position;

			// For example, 3 units away, mass 1, _force 200 and a 0.02 step give a pull of 12. In
			// FixedUpdate, Time.deltaTime is the fixed step.
			_rigidBody.AddForce( -direction * _rigidBody.mass * _force * Time.deltaTime );
		}
	}
}
