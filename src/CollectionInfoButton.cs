/*
 * Shows a three-page tutorial by creating three tutorial dialogs and queuing them on the dialog
 * manager, which then displays them one at a time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CollectionInfoButton : MonoBehaviour
{
    public Sprite[] TutorialSprites;

    public string[] TutorialDescriptionStrings;

    /// <summary>
    /// Pages are queued from array entry 2, then 1, then 0. Because the manager's queue is first
    /// in, first out, the last array entry is shown first. Both arrays need at least three
    /// elements. Only the first page queued passes true as the fourth SetUp argument.
    /// </summary>
    public void ShowInfo()
    {
        TutorialDialog dialog = (TutorialDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.TutorialDialog);
        dialog.SetUp("Tutorial", TutorialDescriptionStrings[2], TutorialSprites[2],true, true);
        DADialogManager.Instance.QueueDialogue(dialog);

        TutorialDialog dialog2 = (TutorialDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.TutorialDialog);
        dialog2.SetUp("Tutorial", TutorialDescriptionStrings[1], TutorialSprites[1], false, true);
        DADialogManager.Instance.QueueDialogue(dialog2);

        TutorialDialog dialog3 = (TutorialDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.TutorialDialog);
        dialog3.SetUp("Tutorial", TutorialDescriptionStrings[0], TutorialSprites[0], false, true);
        DADialogManager.Instance.QueueDialogue(dialog3);
    }
}
