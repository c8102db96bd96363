/*
 * Moves the stage marker onto the progression bar's child at index stage, so stage 2 sits on the
 * third child; stage must be below the child count.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaidBossLevelBadge : MonoBehaviour
{
    [SerializeField] private Transform _stageIndicator;
    [SerializeField] private Transform _progressionBG;

    public void Refresh(RaidBossInfo info)
    {
        int stage = info.stage;
        _stageIndicator.position = _progressionBG.GetChild(stage).position;
    }
}
