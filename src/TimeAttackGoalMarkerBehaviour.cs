/*
 * A reward goal marker on the event progress bar: it sizes its reward icon and backgrounds,
 * switches between the active and collected looks, and shows a tooltip for three seconds when
 * opened. The collect effect spawns at most once per marker, and only if an effect prefab was
 * handed in through SetJuicyEffects before SetCollected(true) is called.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TimeAttackGoalMarkerBehaviour : MonoBehaviour
{
	[SerializeField]
	private Image rewardImage;
	[SerializeField]
	private Image checkMark;
	[SerializeField]
	private GameObject tooltipGameObject;
	[SerializeField]
	private Text rewardText;
	[SerializeField]
	private Text requiredScoreText;
	[SerializeField]
	private Image activeBG;
	[SerializeField]
	private Image collectedBG;

	private GameObject _juicyEffectPrefab;
	private bool _collectEffectPlayed = false;

	/// <summary>
	/// Mirrors the effect flag, not the value last passed to SetCollected, so it stays false for a
	/// marker collected without an effect prefab and nothing here clears it again.
	/// </summary>
	public bool IsCollected { get { return _collectEffectPlayed; } }

	private void OnEnable()
	{
		tooltipGameObject.SetActive(false);
	}

	public void SetRewardImage(Sprite sprite, float size = 1f)
	{
		rewardImage.sprite = sprite;
		// Size is the sprite's bounds times the factor, so a sprite 2 units wide with size 50 gets
		// a rect 100 wide.
		rewardImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(rewardImage.sprite.bounds.size.x * size, rewardImage.sprite.bounds.size.y * size);
	}

	public void SetBGSize(float size)
	{
		// Multiplies the current size, so calls compound: calling twice with 2 leaves both
		// backgrounds four times their original size.
		activeBG.gameObject.GetComponent<RectTransform>().sizeDelta *= size;
		collectedBG.gameObject.GetComponent<RectTransform>().sizeDelta *= size;
	}

	public void SetCollected(bool value)
	{
		if(_juicyEffectPrefab != null && value && !_collectEffectPlayed)
		{
			Instantiate(_juicyEffectPrefab, transform.position, Quaternion.identity);
			
			_collectEffectPlayed = true;
		}
			
		checkMark.enabled = value;
		activeBG.enabled = !value;
		collectedBG.enabled = value;
	}

	public void OpenTooltip()
	{
		// Stopping the running timer first restarts the three-second window on repeated taps, so
		// an earlier timer cannot hide the tooltip early.
		StopAllCoroutines();
		StartCoroutine(Tooltip());
	}

	private IEnumerator Tooltip()
	{
		tooltipGameObject.SetActive(true);
		yield return new WaitForSeconds(3f);
		tooltipGameObject.SetActive(false);
	}

	public void UpdateTooltip(string text, int requiredScore)
	{
		rewardText.text = text;
		requiredScoreText.text = requiredScore.ToString();
	}

	public void SetJuicyEffects(GameObject effectPrefab)
	{
		_juicyEffectPrefab = effectPrefab;
	}
}
