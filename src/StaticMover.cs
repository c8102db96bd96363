/*
 * Moves the object by velocity per second each frame along its local axes, since Translate
 * defaults to self space.
 */
using UnityEngine;

public partial class StaticMover : MonoBehaviour {

  private Transform _transform;
	
  void Start () {
    _transform = transform;
	}
	
	void Update () {
    _transform.Translate(velocity * Time.deltaTime);
	}	
}
