/*
 * Scrolls a UI element step by step. Every waitTime seconds it slides movementAmount along y or x,
 * shaped by the move curve over transitionTime. After elementAmount minus 1 slides it snaps back
 * to the start, so with 5 it makes four slides.
 */
using System.Collections;
using UnityEngine;

public partial class UIAutoroller : MonoBehaviour {
	public bool moveVertically = true;
	public float movementAmount = 64;
	public int elementAmount = 5;
	public float transitionTime = 0.5f;
	public float waitTime = 1.5f;
	
	public AnimationCurve move;
	Coroutine animation;
	RectTransform _transform;
	
	void Awake ()
	{
		_transform = GetComponent<RectTransform> ();
		_originalPosition = _transform.localPosition;
	}
	
	void OnEnable ()
	{
		// Each enable starts the loop again from the original position.
		animation = StartCoroutine (MovementLoop ());
	}
	
	IEnumerator MovementLoop ()
	{
		int count = 1;
		
		_transform.localPosition = _originalPosition;

		yield return new WaitForSeconds (waitTime);

		while (true) {
			float startTime = Time.time;
			Vector3 startPosition = _transform.localPosition;
			Vector3 targetPosition = Vector3.zero;
			float interpolation = 0;
			
			while(Time.time < startTime + transitionTime)
			{
				// Read back each frame so only the moving axis changes.
				targetPosition = _transform.localPosition;
				interpolation = (Time.time - startTime) / transitionTime;
				interpolation = move.Evaluate(interpolation);
				
				if(moveVertically)
				{
					targetPosition.y = startPosition.y - movementAmount * interpolation;
				}
				else
				{
					targetPosition.x = startPosition.x - movementAmount * interpolation;
				}
				
				_transform.localPosition = targetPosition;
				yield return null;
			}
			
			// Sets the exact end offset, since the timed loop exits before the curve reaches 1.
			if(moveVertically)
			{
				targetPosition.y = startPosition.y - movementAmount;
			}
			else
			{
				targetPosition.x = startPosition.x - movementAmount;
			}
			
			_transform.localPosition = targetPosition;
			
			count++;
			
			if(count >= elementAmount)
			{
				_transform.localPosition = _originalPosition;
				count = 1;
			}
			
			yield return new WaitForSeconds (waitTime);
		}
	}
}
