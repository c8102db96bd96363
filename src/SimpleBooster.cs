/*
 * Pushes colliding bodies along the booster's local right axis for as long as they stay in
 * contact. Car parts are routed to their CarBehavior's body.
 */
using UnityEngine;

public class SimpleBooster : MonoBehaviour {
  private Transform _t;
  public float boosterForce = 100.0f;

  // Use this for initialization
  void Start () {
    _t = transform;
  }
  
  void OnCollisionStay2D (Collision2D coll) {
    Rigidbody2D body = coll.gameObject.GetComponent<Rigidbody2D>();
    Vector2 v2 = (Vector2)_t.right;
    // For car parts the force goes to CarBehavior.Body, but it is scaled by the touching part's
    // own mass rather than the whole car's.
    if (coll.gameObject.GetComponentInParent<CarBehavior>()) {
      Debug.Log("addind force to car body");
      coll.gameObject.GetComponentInParent<CarBehavior>().Body.AddForce(v2 * body.mass * boosterForce * Time.deltaTime);
    } else {
      Debug.Log("addind force to item");
      body.AddForce(v2 * body.mass * boosterForce * Time.deltaTime);
    }
  }
}
