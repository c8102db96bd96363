/*
 * Pops a signed coin amount on a Text that also carries a CircleOutline. Show writes the amount
 * and restarts the ShowCounter coroutine. ShowCounter makes the text and outline opaque and grows
 * the scale from minSize to maxSize over secondsToScaleSize. Once the scale passes
 * startFadingAtSize it fades the alpha. Reset stops the coroutine and leaves the text at minSize
 * and fully transparent. Awake caches both components and their starting colors, so both must sit
 * on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ShowCoinUpdate : MonoBehaviour {
	public float minSize = 1f, maxSize = 2f;																//The max and min size it will scale to
	public float secondsToScaleSize = 2f, secondsToFade = 1f, startFadingAtSize = 1.5f;						//How long to scale from min to max size, how long to fade and at what size to start fading

	private Text _text;																						//The text component we are using
	private CircleOutline _circleOutline;																	//The circle outline we are using
	private Color _color;																					//The fill color of the text
	private Color _outlineColor;																			//The outline color of the text

	void Awake (){
        _text = GetComponent<Text>();
		_circleOutline = GetComponent<CircleOutline>();
		_color = _text.color;
		_outlineColor = _circleOutline.effectColor;
	}

	//Run this function to start the coroutine
	public void Show (int amount = 0){
		
		//If the amount is 0 or we cannot enable the coroutiner we don't need to show the coins
		if (amount == 0 || !isActiveAndEnabled){
			return;
		}

		if (amount > 0){
			_text.text = "+" + amount;
		} else {
			// Negative amounts already carry their minus sign, so they only need turning into a
			// string.
			_text.text = string.Empty + amount; 
		}

		// Stopping by name first means a second Show during a running animation starts it again
		// from minSize.
		StopCoroutine ("ShowCounter");
		StartCoroutine ("ShowCounter");
	}

	//Run this function to reset the animation
	public void Reset (){

		//Don't need to reset if there's no references or we cannot run the coroutiner
		if (_text == null || _circleOutline == null || !isActiveAndEnabled){
			return;
		}

		//Stop the animation
		StopCoroutine ("ShowCounter");

		//Scale the text to the min size and make it invisible
		Vector3 scaler = new Vector3(minSize, minSize, minSize);
		_text.rectTransform.localScale = scaler;
		// Only alpha is zeroed, so the cached color keeps its hue for the next ShowCounter.
		_color.a = 0;
		_outlineColor.a = 0;
		_text.color = _color;
		_circleOutline.effectColor = _outlineColor;
	}

	IEnumerator ShowCounter (){

		//Get the scale difference
		var sizeDifference = maxSize - minSize;

		//Reset the fill and outline colors
		_color = _text.color;
		_outlineColor = _circleOutline.effectColor;

		//Show the text and make it visible
		_color.a = 1;
		_outlineColor.a = 1;
		_text.color = _color;
		_circleOutline.effectColor = _outlineColor;

		//Start the scale at the start size
		var currentSize = _text.transform.localScale.x;
		var currentScale = new Vector3(minSize, minSize, minSize);
		_text.rectTransform.localScale = currentScale;
		currentSize = minSize;

		//While we haven't reached the max size
		while (currentSize < maxSize)
		{

			//Scale by the amount required based on the difference and time sent
			currentSize += Time.deltaTime * (sizeDifference / secondsToScaleSize);
			currentScale.x = currentScale.y = currentScale.z = currentSize;
			_text.rectTransform.localScale = currentScale;

			//If we reached the fade start size then fade the colors
			if (currentSize > startFadingAtSize)
			{

				//Reset the fill and outline colors
				_color = _text.color;
				_outlineColor = _circleOutline.effectColor;

				//Fade the colors based on the difference and time sent
				_color.a -= Time.deltaTime * (sizeDifference / secondsToFade);
				_outlineColor.a -= Time.deltaTime * (sizeDifference / secondsToFade);
				_text.color = _color;
				_circleOutline.effectColor = _outlineColor;
			}

			yield return null;
		}

		//Scale the text to its final size
		currentScale.x = currentScale.y = currentScale.z = maxSize;
		_text.rectTransform.localScale = currentScale;
		_color.a = 0;
		_outlineColor.a = 0;
		_text.color = _color;
		_circleOutline.effectColor = _outlineColor;
	}
}
