using UnityEngine;

public class UniClipboard {

    private static IBoard _board;
    private static IBoard board {
        get {
            if (_board == null) {
#if UNITY_EDITOR
                _board = new EditorBoard();
#elif UNITY_IOS
                _board = new iOSBoard();
#elif UNITY_ANDROID
                _board = new AndroidBoard();
#endif
            }
            return _board;
        }
    }

    public static void SetText(string str) {
        Debug.Log("SetText");
        board.SetText(str);
    }
    public static string GetText() {
        return board.GetText();
    }
}


#region Editor Implimentation
class EditorBoard : IBoard {
    public void SetText(string str) {
        UnityEngine.GUIUtility.systemCopyBuffer = str;
    }

    public string GetText() {
        return UnityEngine.GUIUtility.systemCopyBuffer;
    }
}
#endregion

#region Android Implimentation
class AndroidBoard : IBoard {
    private AndroidJavaClass cb = new AndroidJavaClass("jp.ne.donuts.uniclipboard.Clipboard");

    public void SetText(string str) {
        Debug.Log("Set Text At AndroidBoard: " + str);
        cb.CallStatic("setText", str);
    }

    public string GetText() {
        return cb.CallStatic<string>("getText");
    }
}
#endregion
