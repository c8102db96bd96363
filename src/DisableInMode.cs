/*
 * Deactivates its own GameObject whenever it is enabled while the match's current game mode is in
 * the serialized list of excluded modes.
 */
using System.Collections.Generic;
using Utils;

public class DisableInMode : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField] private List<GameMode> disabledInGamesModes = new List<GameMode>();

    /// <summary>
    /// Runs on every enable, so reactivating the object repeats the check, and an empty list never
    /// deactivates anything.
    /// </summary>
    void OnEnable()
    {
        var currentGameMode = SingletonBase<MatchSettings>.Instance.gameMode;

        if (disabledInGamesModes.Contains(currentGameMode))
        {
            gameObject.SetActive(false);
        }
    }
}
