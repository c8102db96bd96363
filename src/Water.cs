/*
 * Applies the liquid's effect to bodies that touch its trigger. Entering raises a body's angular
 * drag and plays a splash scaled by its momentum, staying damps its velocity every physics step,
 * and leaving restores the drag. Splashes come from a pool of particle wrapper objects set up in
 * Awake, using the particle prefab that Start picks for the arena's liquid type.
 */
using UnityEngine;

public class Water : MonoBehaviour
{
    private float _surfacePos;
    private Utils.DynamicGameObjectPool _splashPool;
    private ParticleSystemWrapper _particleSystemWrapper;

    public GameObject splashParticleSystemWater;
	public GameObject splashParticleSystemAcid;
	public GameObject splashParticleSystemPumpkinjuice;
	public GameObject splashParticleSystemLava;
	public GameObject splashParticleSystemOil;

	private GameObject _selectedParticleSystem;

    public float maxSplashIntensity = 2.0f;
    public float minSplashIntensity = 0.4f;
	/// <summary>
	/// Holds a layer number rather than a bit mask; it is compared directly with gameObject.layer.
	/// </summary>
	LayerMask _floatingVehicleLayerMask;

    float velocityFactor = 0.9f;
    float angularDragInWater = 10f;
    float defaultAngularDrag = 0.05f;

	private void Awake()
    {

        GameObject splashParticleSystemObject = new GameObject();
        ParticleSystemWrapper wrapper = splashParticleSystemObject.AddComponent<ParticleSystemWrapper>();
        // The empty object carrying a ParticleSystemWrapper is handed to the pool, and
        // PlaySplashEffect expects every acquired object to carry that component.
        _splashPool = new Utils.DynamicGameObjectPool(splashParticleSystemObject, 4, 2, transform);
        wrapper.transform.parent = transform;

		_floatingVehicleLayerMask = LayerMask.NameToLayer("FloatingVehicle");

	}
	private void Start()
	{
		Arena currentArena = FindObjectOfType<Arena>();

		// BrightWater and any unlisted type reuse the plain water splash.
		switch (currentArena.suddenDeathWaterType) {
		case SuddenDeathWater.WaterType.Water:
		_selectedParticleSystem = splashParticleSystemWater;
		break;
		case SuddenDeathWater.WaterType.BrightWater:
		_selectedParticleSystem = splashParticleSystemWater;
		break;

		case SuddenDeathWater.WaterType.Acid:
			_selectedParticleSystem = splashParticleSystemAcid;
			break;
		case SuddenDeathWater.WaterType.PumpkinJuice:
			_selectedParticleSystem = splashParticleSystemPumpkinjuice;
			break;
		case SuddenDeathWater.WaterType.Lava:
			_selectedParticleSystem = splashParticleSystemLava;

			break;
		case SuddenDeathWater.WaterType.Oil:
			_selectedParticleSystem = splashParticleSystemOil;
			break;
		default:
			_selectedParticleSystem = splashParticleSystemWater;
			break;
		}

	}

	private void OnTriggerEnter2D(Collider2D other)
	{
        Rigidbody2D rigidbody = other.gameObject.GetComponent<Rigidbody2D>();
        if (rigidbody == null)
        {
            return;
        }
        Transform check = rigidbody.transform;
        // Bodies belonging to the level, meaning any ancestor is tagged Level, get no drag change
        // and no splash.
        while (check)
        {
            if (check.tag == "Level"){
                return;
            }
            check = check.parent;
        }
            


        rigidbody.angularDrag = angularDragInWater;

        // Splash the water according to the velocity of rigidbody
        float distanceToSwim = rigidbody.velocity.magnitude * rigidbody.mass;
        // Momentum is scaled by 0.02 and clamped: speed 10 with mass 5 gives 1.0, while speed 100
        // with mass 5 gives 10, which is clamped to 2.0.
        distanceToSwim = 0.02f * distanceToSwim;
        if (distanceToSwim < minSplashIntensity)
        {
            distanceToSwim = minSplashIntensity;
        }
        else if (distanceToSwim > maxSplashIntensity)
        {
            distanceToSwim = maxSplashIntensity;
        }

		// Don't play the splash animation for the floating objects
		if (other.gameObject.layer != _floatingVehicleLayerMask) {
			StartCoroutine (PlaySplashEffect (new Vector3(rigidbody.position.x, rigidbody.position.y), distanceToSwim));
		}
	}

    private void OnTriggerExit2D(Collider2D other)
    {
        Rigidbody2D rigidbody = other.gameObject.GetComponent<Rigidbody2D>();
        if (rigidbody != null)
        {
            rigidbody.angularDrag = defaultAngularDrag;
        }
    }


    private void OnTriggerStay2D(Collider2D other)
    {
        Rigidbody2D rigidbody = other.gameObject.GetComponent<Rigidbody2D>();
        if (rigidbody != null)
        {
            // Runs every physics step while the body overlaps, so speed falls by 10 percent per
            // step; after ten steps about 35 percent remains.
            rigidbody.velocity = new Vector2(rigidbody.velocity.x * velocityFactor, rigidbody.velocity.y * velocityFactor);
        }
    }

    System.Collections.IEnumerator PlaySplashEffect(Vector3 position, float intensity)
    {
		// Splashes triggered before Start has picked a particle prefab wait here until it is set.
		while (_selectedParticleSystem == null) {
			yield return 0;
		}

			GameObject splash = _splashPool.AcquireObject();
			ParticleSystemWrapper splashWrapper = splash.GetComponent<ParticleSystemWrapper>();
		splashWrapper.Init(_selectedParticleSystem, false, 90, true, position.y, intensity);
			splashWrapper.Emit(position);
			// The pooled object stays active until its particles finish, then is deactivated.
			while (splashWrapper.IsPlaying)
			{
				yield return 0;
			}
        splash.SetActive(false);
		
    }
}
