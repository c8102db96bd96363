/*
 * Drives the liquid that rises during sudden death. Awake reads the arena's liquid type, loads
 * that type's sprites, computes the bottom and top resting heights and spawns the matching prefab
 * as a child. Invoke, Retract, Stop and Reset only set the state. FixedUpdate then moves the
 * liquid each physics step according to that state, snapping to whichever limit it reaches. A
 * coroutine started on enable cycles the surface sprites, except for Lava and Oil.
 */
using UnityEngine;

public partial class SuddenDeathWater : MonoBehaviour, ISuddenDeath

{
	public enum WaterType { Water, Acid, PumpkinJuice, Lava, Oil, BrightWater, GoingUp};

	public WaterType waterType;
	/// <summary>
	/// When true, FixedUpdate never moves the liquid, and GetSuddenDeathType reports StaticWater.
	/// </summary>
	public bool isStatic;
	protected SuddenDeathState state;
	protected Transform _water;

	protected Transform _waterBack1;



	/// <summary>
	/// Inspector values are overwritten in Awake for every type except Lava and Oil.
	/// </summary>
	[SerializeField]
	protected Sprite _frontBottomSprite;

	[SerializeField]
	protected Sprite _frontSprite1;
	[SerializeField]
	protected Sprite _frontSprite2;
	[SerializeField]
	protected Sprite _frontSprite3;

	[SerializeField]
	protected Sprite _backSprite1;
	[SerializeField]
	protected Sprite _backSprite2;
	[SerializeField]
	protected Sprite _backSprite3;

	protected System.Collections.Generic.List<SpriteRenderer> _waterFront = new System.Collections.Generic.List<SpriteRenderer>();
	protected System.Collections.Generic.List<SpriteRenderer> _waterBack = new System.Collections.Generic.List<SpriteRenderer>();
	/// <summary>
	/// Frame index from 1 to 3, advanced and wrapped by SwitchFrames.
	/// </summary>
	protected int _currentFrame = 1;


	/// <summary>
	/// Speeds are in units per second, because FixedUpdate scales them by the fixed timestep: rise
	/// 7, drain 2, fast drain 25.
	/// </summary>
	protected float _descentSpeed = -2f;
	protected float _ascentSpeed = 7f;
	float _fastRetractSpeed = -25f;


	protected virtual void Awake()

	{
		string spriteType = "water";

		Arena currentArena = FindObjectOfType<Arena>();
		waterType = currentArena.suddenDeathWaterType;
		switch (waterType) {

			case WaterType.Water: spriteType = "water";
			break;

			case WaterType.Acid: spriteType = "acid";
			break;

			case WaterType.PumpkinJuice: spriteType = "pumpkinjuice";
			break;

			case WaterType.Lava: spriteType = "lava";
			break;

			case WaterType.Oil: spriteType = "oil";
			break;

			case WaterType.BrightWater: spriteType = "brightwater";
			break;
		}


		// Sprite names come from the type prefix, so Acid loads acid_front_bottom, acid1_front_top
		// and acid_back1.
		if (waterType != WaterType.Lava && waterType != WaterType.Oil) {
			_frontBottomSprite = SingletonBase<AssetManager>.Instance.GetSprite(spriteType + "_front_bottom");


			_frontSprite1 = SingletonBase<AssetManager>.Instance.GetSprite(spriteType + "1_front_top");
			_frontSprite2 = SingletonBase<AssetManager>.Instance.GetSprite(spriteType + "2_front_top");
			_frontSprite3 = SingletonBase<AssetManager>.Instance.GetSprite(spriteType + "3_front_top");

			_backSprite2 = SingletonBase<AssetManager>.Instance.GetSprite(spriteType + "_back2");
			_backSprite1 = SingletonBase<AssetManager>.Instance.GetSprite(spriteType + "_back1");
			_backSprite3 = SingletonBase<AssetManager>.Instance.GetSprite(spriteType + "_back3");
		}

		_downStep = new Vector3(0, _descentSpeed, 0);
		_upStep = new Vector3(0, _ascentSpeed, 0);
		_fastRetractStep = new Vector3(0, _fastRetractSpeed, 0);

        state = SuddenDeathState.Inactive;

        float waterHeight;
        // Lava and Oil load no bottom sprite, so the fixed height -80 takes the place of a sprite
        // height in the offsets below.
        if (waterType == WaterType.Lava || waterType == WaterType.Oil)
        {
            waterHeight = -80;
        }
        else
        {
            waterHeight = _frontBottomSprite.bounds.size.y;
        }
		// With a level height of 1000, a sprite height of 40 and maxWaterHeight 300, the top y is
		// -500 - 20 + 300 = -220.
		_highestPosition = new Vector3(0,-Utils.GlobalConstants.LevelHeightInPixels / 2 - waterHeight / 2 + currentArena.maxWaterHeight, 0);
		_lowestPosition = new Vector3(0, -Utils.GlobalConstants.LevelHeightInPixels / 2 - waterHeight / 2 + currentArena.minWaterHeight, 0);

		if (waterType == WaterType.Lava) {

			GameObject lava = (GameObject)Instantiate(Resources.Load("Sudden Death Prefabs/Lava"), _lowestPosition, Quaternion.identity);
			_water =lava.transform;
			_water.transform.parent = this.gameObject.transform;

		} else if (waterType == WaterType.Oil) {
			GameObject oil = (GameObject)Instantiate(Resources.Load("Sudden Death Prefabs/Oil"), _lowestPosition, Quaternion.identity);
			_water = oil.transform;
			_water.transform.parent = this.gameObject.transform;
		} else {
			GameObject water = (GameObject)Instantiate(Resources.Load("Sudden Death Prefabs/Water"), _lowestPosition, Quaternion.identity);
			_water =water.transform;
			_water.transform.parent = this.gameObject.transform;

			foreach (Transform child in _water) {
				if (child.name.StartsWith ("front")) {
					_waterFront.Add (child.GetComponent<SpriteRenderer> ());
				}
				if (child.name.StartsWith ("back")) {
					_waterBack.Add (child.GetComponent<SpriteRenderer> ());
				}
			}
			// The Water prefab needs a child named bottom with a SpriteRenderer; it gets the
			// bottom sprite once and is never animated.
			SpriteRenderer spriteRenderer = _water.Find ("bottom").gameObject.GetComponent<SpriteRenderer> ();
			spriteRenderer.sprite = _frontBottomSprite;
		}
	}

	protected virtual void OnEnable()
	{
		// Started by name so OnDisable can stop it by that name; Awake has already set waterType
		// when it first runs.
		StartCoroutine("SwitchFrames");
	}
	protected virtual void OnDisable()
	{
		StopCoroutine("SwitchFrames");
	}

	protected virtual void FixedUpdate()
	{
		if (!isStatic) {
			switch (state) {
			case SuddenDeathState.Inactive:
				break;

			case SuddenDeathState.Descending:
				_water.position += _downStep * Time.fixedDeltaTime;
				// Snapping to the exact limit removes overshoot and lets Invoke compare positions
				// exactly.
				if (_water.position.y <= _lowestPosition.y) {
					_water.position = _lowestPosition;
					state = SuddenDeathState.Inactive;
				}

				break;

			case SuddenDeathState.Ascending:
				
				_water.position += _upStep * Time.fixedDeltaTime;
				if (_water.position.y >= _highestPosition.y) {
					_water.position = _highestPosition;
					state = SuddenDeathState.Stationary;
				}
				break;

			case SuddenDeathState.FastRetracting:
				_water.position += _fastRetractStep * Time.fixedDeltaTime;
				if (_water.position.y <= _lowestPosition.y) {
					_water.position = _lowestPosition;
					state = SuddenDeathState.Inactive;
				}
				break;

			case SuddenDeathState.Stationary: 
				break;

			}
		}
	}


	/// <summary>
	/// Every 0.13 seconds all front and back renderers get the current frame's sprites, so a full
	/// 1-2-3 cycle takes about 0.39 seconds.
	/// </summary>
	System.Collections.IEnumerator SwitchFrames() {

		if (waterType == WaterType.Lava || waterType == WaterType.Oil) {
			yield break;

		}

		while (true) {
			foreach (SpriteRenderer child in _waterFront) {
				switch (_currentFrame) {
				case 1:
					child.sprite = _frontSprite1;
					break;
				case 2:
					child.sprite = _frontSprite2;
					break;

				case 3:
					child.sprite = _frontSprite3;
					break;
				default:
					break;
				}
			}

			foreach (SpriteRenderer child in _waterBack) {
				switch (_currentFrame) {
				case 1:
					child.sprite = _backSprite1;
					break;
				case 2:
					child.sprite = _backSprite2;
					break;

				case 3:
					child.sprite = _backSprite3;
					break;
				default:
					break;
				}
			}

			_currentFrame++;
			if (_currentFrame > 3) {
				_currentFrame = 1;
			}
			yield return new WaitForSeconds (0.13f);
		}
	}


	public void Retract(bool fastRetract)
    {
        Debug.Log("Water Retract");
		// Ignored while Inactive, so a drained liquid stays put; from any other state it switches
		// to the chosen drain speed.
		if (state != SuddenDeathState.Inactive)
        {
			if (fastRetract) {
				state = SuddenDeathState.FastRetracting;
			}else
				state = SuddenDeathState.Descending;
        }
    }

    public void Invoke()
    {
        Debug.Log("Water Invoke");
		// If the liquid sits above the top, neither branch runs and the state is left unchanged.
		if (_water.position.Equals(_highestPosition)) {
			state = SuddenDeathState.Stationary;
		} else if (_water.position.y < _highestPosition.y) {
			state = SuddenDeathState.Ascending;
		}
    }

	public void Stop()
	{
		// Freezes the liquid where it is, even mid-rise or mid-drain, until Invoke or Retract is
		// called.
		state = SuddenDeathState.Stationary;
	}

    public void Reset()
    {
        _water.position = _lowestPosition;
        state = SuddenDeathState.Inactive;
    }


	public System.Collections.Generic.List<Vector3> GetFreeSpawnPositions(System.Collections.Generic.List<Vector3> positions)
	{
		System.Collections.Generic.List<Vector3> freePositions = new System.Collections.Generic.List<Vector3>();
        int layerMask = 1 << LayerMask.NameToLayer("platform") | 1 << LayerMask.NameToLayer("SpawnableObject");
		foreach (Vector3 position in positions) {
			// A zero-radius circle works as a point test: a position is kept only when no platform
			// or SpawnableObject collider covers it, and kept positions stay in input order.
			if (Physics2D.OverlapCircleAll(position, 0f, layerMask).Length == 0) {
				freePositions.Add(position);
			}
		}
		return freePositions;
	}

	public Utils.SuddenDeathType GetSuddenDeathType()
	{
		if (isStatic)
		{
			return Utils.SuddenDeathType.StaticWater;
		}
		return Utils.SuddenDeathType.Water;
	}
}
