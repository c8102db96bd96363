/*
 * On ShowInfo, creates the probabilities info dialog, fills it with the inspector-set rarity
 * names, their probabilities and the description, and queues it with the dialog manager.
 */
using UnityEngine;

public class ProbabilitiesInfoButton : MonoBehaviour
{
    public string[] Rarities;
    public int[] Probabilities;
    public string Description = "以下是各收藏道 具的获奖概率";

    public void ShowInfo() {
        InfoProbabilitiesDialog dialog = (InfoProbabilitiesDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoProbabilities);
        dialog.SetUp(Rarities, Probabilities, Description);
        DADialogManager.Instance.QueueDialogue(dialog);
    }
}
