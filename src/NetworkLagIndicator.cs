/*
 * Shows a lag image while the network manager reports network problems. While the image is shown,
 * a coroutine started on enable swaps it between two sprites every 40 frames to animate it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;

public class NetworkLagIndicator : MonoBehaviour {
	public GameObject lagIndicatorImageObj;
	public Sprite lagIndicatorImage1, lagIndicatorImage2;

	private MyNetworkManager myNetworkManager;
	private Image _image;
	private Coroutine _spriteSwitchRoutine;
	private bool _showingLagIndicator;

	void Start () {
		myNetworkManager = (MyNetworkManager) NetworkManager.singleton;
		_image = lagIndicatorImageObj.GetComponent<Image>();
	}

	void OnEnable() {
		lagIndicatorImageObj.SetActive(false);
		_spriteSwitchRoutine = StartCoroutine(SwitchSpriteEveryNFrames(40));
	}

	void OnDisable() {
		StopCoroutine(_spriteSwitchRoutine);
	}
	
	/// <summary>
	/// Touches the image only when the reported state differs from the cached flag, so SetActive
	/// runs once per change rather than every frame.
	/// </summary>
	void Update () {
		if( myNetworkManager.NetworkProblemsDetected && !_showingLagIndicator ) {
			lagIndicatorImageObj.SetActive(true);
			_showingLagIndicator = true;
		}
		else if( !myNetworkManager.NetworkProblemsDetected && _showingLagIndicator ) {
			lagIndicatorImageObj.SetActive(false);
			_showingLagIndicator = false;
		}
	}

	private IEnumerator SwitchSpriteEveryNFrames(int n) {
		int frameCount = 0;

		while( true ) {
			yield return null;

			// The frame count pauses while the image is hidden and resumes from where it stopped.
			if( _showingLagIndicator ) {
				frameCount++;
			}

			if( frameCount >= n ) {
				frameCount = 0;

				if( _image.sprite == lagIndicatorImage1 ) {
					_image.sprite = lagIndicatorImage2;
				}
				else {
					_image.sprite = lagIndicatorImage1;
				}
			}
		}
	}
}
