/*
 * Moves the object each frame by speed per second and, once it drifts more than moveAmount from
 * where it started, moves it back to the start, giving a looping scroll.
 */
using UnityEngine;

namespace Level.Mechanics
{
	public partial class FakeScroller : MonoBehaviour
	{
	    [SerializeField] private float moveAmount;
        
        private Transform _transform;

        // Use this for initialization
		void Start () {
		    _transform = transform;
		    _startPosition = _transform.position;
		}
	
		// Update is called once per frame
		void Update () 
		{
            _transform.Translate(speed * Time.deltaTime);

		    if (Vector3.Distance(_startPosition, _transform.position) > moveAmount) {
                 // Translating by the gap returns it to the start; for example, with a moveAmount
                 // of 2 it snaps back just after passing 2 units.
                 _transform.Translate(_startPosition - _transform.position, Space.World);
            }
		}
	}
}
