/*
 * Slides a settings panel in and out with Animator triggers. Depending on whether normal content
 * is enabled, it also hides or shows three social buttons and switches between an override
 * animator controller and the original one. The original controller is captured in Start and
 * restored when normal content returns, on quit and on destroy.
 */
using UnityEngine;
using Utils;

[RequireComponent(typeof(Animator))]
public class MenuSlider : MonoBehaviour
{
    #region Private properties

    /// <summary>
    /// Becomes true once Start has captured the original controller; it guards the restores so they
    /// run at most once.
    /// </summary>
    private bool _sub = false;

    /// <summary>
    /// Starts false, so the first Toggle shows the panel.
    /// </summary>
    private bool _visible = false;

    public GameObject facebookButton;
    public GameObject everyplayButton;
    public GameObject MoreGamesButton;

    private Animator _myAnimator;
    public AnimatorOverrideController overrideController;
	private RuntimeAnimatorController _old;

    #endregion

    #region MonoBehaviours functions

    void Start()
    {
        _myAnimator = GetComponent<Animator>();
        _old = _myAnimator.runtimeAnimatorController;
        _sub = true;
    }

    #endregion

    #region Methods

    public void Toggle()
    {
        if (_visible)
        {
            _myAnimator.SetTrigger("Hide");
            _visible = false;
        }
        else
        {
            _myAnimator.SetTrigger("Show");
            _visible = true;
        }

        // The sound plays on every toggle, in either direction.
        AudioManager.Instance.FXPlayOneShot("CogWheel");
    }

    public void onContentManagerUpdate(bool normalContentEnabled, bool adsEnabled)
    {
        if (!normalContentEnabled)
        {
            facebookButton.SetActive(false);
            everyplayButton.SetActive(false);
            MoreGamesButton.SetActive(false);
            _myAnimator.runtimeAnimatorController = overrideController;
        }
        else
        {
            facebookButton.SetActive(true);
            everyplayButton.SetActive(true);
            MoreGamesButton.SetActive(true);
            _myAnimator.runtimeAnimatorController = _old;
        }
    }
    #endregion

    #region Event functions

    void OnApplicationQuit()
    {
        if (_sub)
        {
            _myAnimator.runtimeAnimatorController = _old;
            _sub = false;
        }
    }

    void OnDestroy()
    {
        if (_sub)
        {
            _myAnimator.runtimeAnimatorController = _old;
            _sub = false;
        }
    }
    #endregion
}
