/*
 * A self-propelled projectile. After spawning, SetBulletVelocity must be called to aim it, set its
 * thrust and schedule Disable. Update pushes it forward up to maxSpeed. Disable spawns the blast
 * effects, optionally pushes nearby bodies, plays a sound, leaves the trail behind and deactivates
 * the rocket.
 */
using UnityEngine;

public class chineseRocket : MonoBehaviour
{
	private Rigidbody2D _rigidbody;
	private Transform _transform;
	private float _force;
	private GameObject _explosion;
	public GameObject trail;
	public GameObject trailStartPosition;
	public GameObject explosion;
	public float maxSpeed = 100;
	public bool explosive = true;
	public float explosionForce = 1500;
	public float explosionRadius = 150;
	private GameObject _trail;


	/// <summary>
	/// Turns the rocket to face the velocity and uses the velocity's length as its thrust. Disable
	/// fires after lifeTime plus up to one random extra second, so rockets fired together go off at
	/// different times.
	/// </summary>
	public void SetBulletVelocity(Vector3 velocity, float lifeTime)
    {
		_rigidbody = GetComponent<Rigidbody2D>();
		_transform = transform;
		Vector3 targetPos = transform.position + velocity;
		Vector3 dt = targetPos - transform.position;
		float angle = Mathf.Atan2(dt.y, dt.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		_force = velocity.magnitude;
		Invoke("Disable", lifeTime + Random.Range(0f, 1f));
		if (trail != null) {
			_trail = Instantiate (trail, trailStartPosition.transform.position, Quaternion.identity) as GameObject;
			_trail.transform.parent = _transform;
		}
    }

	public void SetExplosion(GameObject explosion)
    {
		_explosion = explosion;
    }

    private void Disable()
    {
        if (explosion != null)
        {
			GameObject explos = Instantiate(explosion, _transform.position, Quaternion.identity) as GameObject;
        }
		if (_explosion) {
			_explosion.transform.position = _transform.position;
			_explosion.SetActive (true);
			_explosion.GetComponent<ImpactSmokeBehaviour> ().PlayImpactSmokeAnimation ();
		}
		if (explosive) {
			Vector3 position = _transform.position;
			// Each body within explosionRadius is pushed along its offset from the blast, lifted
			// and then rescaled to the true distance. The impulse is explosionForce × mass ÷
			// fixed-step ratio ÷ distance, with distances under 50 counted as 20. For example,
			// 1500 × 2 ÷ 1 ÷ 100 = 30 at distance 100, but 150 at distance 40.
			Collider2D[] list = Physics2D.OverlapCircleAll (position, explosionRadius);
			for (int i = 0; i < list.Length; ++i) {
				Collider2D col = list [i];
				Rigidbody2D r = col.GetComponent<Rigidbody2D> ();
				if (r != null) {
					
					Vector2 dt = r.position - (Vector2)_transform.position;
					float distance = dt.magnitude;
					dt = new Vector2 (dt.x, dt.y + 40f); //compensar la altura para que sea mas cartoony
					dt = dt.normalized * distance;	//me aseguro de ya no afectar el largo de el nuevo vector
					float modDist = (dt.magnitude < 50) ? 20 : dt.magnitude; //sirve que no salen p0r los aires=

					float _explosionForce = explosionForce * r.mass / (Time.fixedDeltaTime / Utils.GlobalConstants.FixedDeltaTime) / modDist;
					Vector2 finalDir = dt.normalized * _explosionForce;

					r.AddForce (finalDir, ForceMode2D.Impulse);
				}
			}
		}
		SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot (new string[] { "Firework_explosion_big" }, 0.3f, 1f);
		if (_trail != null) {
			// Unparenting the trail lets it stay in the scene after the rocket is deactivated.
			_trail.transform.parent = null;
		}
        gameObject.SetActive(false);
    }
	void Start()
	{
		_rigidbody = GetComponent<Rigidbody2D>();
	}

	void Update()
    {
		// Below maxSpeed, the rocket is pushed forward by the set thrust × mass × deltaTime. At or
		// above maxSpeed, a small reverse push of mass × deltaTime holds it back.
		if (_rigidbody.velocity.magnitude < maxSpeed) {
			_rigidbody.AddForce (transform.right * _force * _rigidbody.mass * Time.deltaTime);
		} else {
			_rigidbody.AddForce (-transform.right *  _rigidbody.mass * Time.deltaTime);
		}
	}
}
