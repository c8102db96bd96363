/*
 * Switches a button between its original art and a region-specific sprite, sprite state and
 * position, using the region art when the player's region is CN. Start records the original
 * sprite, sprite state and anchored position so that enableChina(false) can restore them.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class ButtonChinaSprites : MonoBehaviour {

	public Button target;
	private Image _targetImg = null;
	private RectTransform _rt;
	private Sprite _origSprite;
	private SpriteState _origSpriteState;
	private bool _sub = false;
	public bool visibleChinaOnly;
	public Sprite img;
	public SpriteState state;

	void Start()
	{
		if (target != null)
		{
			_targetImg = target.image;

			if (_targetImg != null)
			{
				_origSpriteState = target.spriteState;
				_origSprite = _targetImg.sprite;
				_rt = _targetImg.GetComponent<RectTransform> ();
				_origPos = _rt.anchoredPosition;
			}
		}
		bool enabled = SingletonBase<GameManager>.Instance.PlayerRegion == CountryCodes.CN;
		enableChina (enabled);
	}

	public void enableChina(bool enabled)
	{
		// Nothing changes if target or its image was missing at Start. The offset is always added
		// to _origPos, so repeated calls never drift. With visibleChinaOnly, the image object is
		// shown only with the region art.
		if (_targetImg != null) {
			if (enabled) {
				
				if (visibleChinaOnly) {
					_targetImg.gameObject.SetActive (true);
				}
				_targetImg.sprite = img;
				target.spriteState = state;
				_targetImg.SetNativeSize ();
				_rt.anchoredPosition = _origPos + offset;

			} else {
				
				if (visibleChinaOnly) {
					_targetImg.gameObject.SetActive (false);
				}
				_targetImg.sprite = _origSprite;
				target.spriteState = _origSpriteState;
				_targetImg.SetNativeSize ();
				_rt.anchoredPosition = _origPos;
			}
		}
	}
}
