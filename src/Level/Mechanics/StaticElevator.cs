/*
 * Moves the object up one _cycleLength per cycle, following _movementCurve over _cycleTime seconds
 * each cycle. After _totalCycles it jumps back to cycle 0 and loops.
 */
using UnityEngine;

namespace Level.Mechanics
{
	public partial class StaticElevator : MonoBehaviour
	{
		[SerializeField]
		AnimationCurve _movementCurve;

		private Transform _transform;
		private float _time;
		private int _cycle;

		[SerializeField]
		float _cycleLength = 90.0f;
		[SerializeField]
		float _cycleTime = 3.0f;
		[SerializeField]
		int _totalCycles = 10;
		[SerializeField]
		int _startCycle = 5;

		// Use this for initialization
		void Start()
		{
			_cycle = _startCycle;
			_transform = GetComponent<Transform>();
			// The baseline sits _startCycle lengths below the placed position, so the object
			// starts there when the curve reads 0. With 5 and 90, the baseline is 450 units down.
			_startPosition = _transform.position + Vector3.down * _startCycle * _cycleLength;
		}

		// Update is called once per frame
		void Update()
		{
			_time += Time.deltaTime / _cycleTime;
			if ( _time > 1.0f )
			{
				_time--;
				_cycle++;
				// _cycle runs from 0 to _totalCycles inclusive, so a value of 10 gives 11
				// positions.
				if ( _cycle > _totalCycles )
				{
					_cycle = 0;
				}
			}

			float h = _movementCurve.Evaluate( _time );
			_transform.position = _startPosition + Vector3.up * ( h + _cycle ) * _cycleLength;
		}
	}
}
