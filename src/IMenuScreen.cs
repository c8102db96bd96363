/*
 * What MenuHandler and the menu buttons ask of a menu screen: show and hide it, tell it that it
 * will enter and did enter, and let it move forward to another menu or back to the previous one.
 */
using Utils;

public interface IMenuScreen
{
	void Show();
	void Hide();
	void WillEnterMenu();
	void DidEnterMenu();
	void TransitionToNextScreen(Menus toMenu);
	void TransitionToPreviousScreen();
}
