/*
 * Removes its own game object on the first frame, so the button never appears.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChinaButtonUnlockAll : MonoBehaviour
{
	Button _unlockAllButton;

	public Sprite[] sprites;

	void Start()
	{
		Destroy (gameObject);
	}
}
