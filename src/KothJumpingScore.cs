/*
 * Pops the attached object in on every score event: the scale drops to zero, then follows
 * scaleCurve over one second of game time.
 */
using UnityEngine;
using UnityEngine.UI;

public class KothJumpingScore : MonoBehaviour
{
	private Transform _transform;
	public	AnimationCurve scaleCurve;
	public float scaleSpeed = 1;
	/// <summary>
	/// Starts at 1 so no animation runs before the first score.
	/// </summary>
	private float _timer = 1;

	void Awake()
	{
		_transform = GetComponent<Transform>();
	}

	void Update()
	{
		_timer += Time.deltaTime;

		if (_timer < 1)
		{
			float scale = scaleCurve.Evaluate(_timer);
			_transform.localScale = new Vector3(scale, scale, scale);
		}
	}

	void OnEnable()
	{
		BaseScene.PlayerScored += DoOnScore;
	}

	void OnDisable()
	{
		BaseScene.PlayerScored -= DoOnScore;
	}

	void DoOnScore(int player, int score, bool won)
	{
		_transform.localScale = Vector3.zero;
		_timer = 0;
	}
}
