/*
 * Forwards a button press to the enclosing menu screen, found once at Start, which either goes
 * back or opens targetMenu.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour {

    public bool isBackButton;
    public Utils.Menus targetMenu;
    protected IMenuScreen parentScreen;

	void Start () {
        // GetComponentInParent also checks this object; the first IMenuScreen found serves every
        // later Transition call.
        parentScreen = GetComponentInParent<IMenuScreen>();
        if (parentScreen == null)
        {
            Debug.LogError("IMenuScreen was not found. One of the MenuButton parents needs to have an IMenuScreen component", null);
        }
    }

    public virtual void Transition() {
        // When isBackButton is set, targetMenu is ignored.
        if (isBackButton)
        {
            parentScreen.TransitionToPreviousScreen();
        }
        else {
            parentScreen.TransitionToNextScreen(targetMenu);
        }
    }
}
