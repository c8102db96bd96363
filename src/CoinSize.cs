/*
 * Pulses a UI element's size. IncreaseSize adds sizeIncreasePerCoin, and each frame the size
 * shrinks by sizeDecreasePerSecond of unscaled time, clamped to minSize–maxSize and applied as a
 * multiple of the starting rect size.
 */
using UnityEngine;

public partial class CoinSize : MonoBehaviour
{

	public float minSize = 1.0f;
	public float maxSize = 2.0f;
	public float sizeIncreasePerCoin = 0.1f;
	public float sizeDecreasePerSecond = 1.0f;

	private RectTransform _transform;

	private float _size = 1.0f;

	// Use this for initialization
	void Start ()
	{
		_transform = GetComponent<RectTransform>();
		_size = minSize;
		_origSize = _transform.rect.size;
	}

	// Update is called once per frame
	void Update ()
	{
		_size -= sizeDecreasePerSecond * Time.unscaledDeltaTime;
		_size = Mathf.Clamp(_size, minSize, maxSize);
		_transform.sizeDelta = _origSize * _size;
	}

	public void IncreaseSize()
	{
		_size += sizeIncreasePerCoin;
	}
}
