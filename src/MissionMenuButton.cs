/*
 * Menu button that clears the current mission pool before going back to the previous screen, and
 * otherwise moves forward to its target menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MissionMenuButton : MenuButton
{
    #region Properties

    public override void Transition()
    {
        if (isBackButton)
        {
            GameManager.Instance.CurrentMissionPool = null;
            parentScreen.TransitionToPreviousScreen();
        }
        else
        {
            parentScreen.TransitionToNextScreen(targetMenu);
        }
    }
    #endregion
}
