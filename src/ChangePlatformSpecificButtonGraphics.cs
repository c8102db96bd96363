using UnityEngine;
using UnityEngine.UI;

public class ChangePlatformSpecificButtonGraphics : MonoBehaviour
{
	public string iosButtonUpSpriteName = string.Empty;
	public string iosButtonDownSpriteName = string.Empty;
	public string androidButtonUpSpriteName = string.Empty;
	public string androidButtonDownSpriteName = string.Empty;

	void Start()
	{
		Button button = GetComponent<Button> ();
		Image image = GetComponent<Image> ();
		var spriteState = new SpriteState ();
		#if UNITY_IOS
		// Set specific name. 
		image.sprite = SingletonBase<AssetManager>.Instance.GetSprite (iosButtonUpSpriteName);
		spriteState.pressedSprite = SingletonBase<AssetManager>.Instance.GetSprite (iosButtonDownSpriteName);
		#elif UNITY_ANDROID
		image.sprite = SingletonBase<AssetManager>.Instance.GetSprite(androidButtonUpSpriteName);
		spriteState.pressedSprite = SingletonBase<AssetManager>.Instance.GetSprite(androidButtonDownSpriteName);
		#endif
		button.spriteState = spriteState; 


	}
}
