using UnityEngine;
//Inputmanager takes care of delegating native device inputs (controllers, android/tv remote) to the app.

public class InputManager : SingletonBase<InputManager> {

    public enum Keys { AndroidBackButton }

    public delegate void KeyDownEventHandler(Keys key);
    public static event KeyDownEventHandler KeyDown;

    bool _androidBackButtonEnabled = true;

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {

            //Disable back for menus, else its the quickest way to force quit the game
            if (!_androidBackButtonEnabled)
                return;

            OnKeyDown(Keys.AndroidBackButton);
        }
    }

    public void EnableAndroidBackButton(bool enabled)
    {
        _androidBackButtonEnabled = enabled;
    }

    void OnKeyDown(Keys key) {
        if (KeyDown != null)
            KeyDown(key);
    }
}
