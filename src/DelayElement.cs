/*
 * Makes a UI element pop in. Awake shrinks it to zero scale; after _delay seconds of real time, it
 * grows x and y linearly back to its Awake scale over _appearTime seconds, keeping z. It starts on
 * every enable when _startAutomatically is set, and StartCounter restarts it from the delay.
 */
using UnityEngine;
using System.Collections;

public partial class DelayElement : MonoBehaviour
{
	private RectTransform _transform;
    [SerializeField]
    private float _delay = 2.0f;
    [SerializeField]
    private float _appearTime = 0.4f;
    [SerializeField]
    private bool _startAutomatically = true;

	// Use this for initialization
	void Awake ()
	{
		_transform = GetComponent<RectTransform>();
		_scale = _transform.localScale;
		_transform.localScale = new Vector3(0, 0, _scale.z);
	}

    public void StartCounter()
    {
        StopAllCoroutines();
        _transform.localScale = new Vector3(0, 0, _scale.z);
        StartCoroutine(DelayedScale());
    }

    private void OnEnable()
    {
        if (_startAutomatically)
        {
            StartCounter();
        }
    }

	IEnumerator DelayedScale()
	{
        yield return new WaitForSecondsRealtime(_delay);

		float progress = 0.0f;
		while (progress < 1.0f)
		{
			progress += Time.unscaledDeltaTime / _appearTime;
			_transform.localScale = new Vector3(_scale.x * progress, _scale.y * progress, _scale.z);
			yield return null;
		}

		// The last loop step overshoots past 1, so the exact scale is set at the end.
		_transform.localScale = new Vector3(_scale.x, _scale.y, _scale.z);
	}
}
