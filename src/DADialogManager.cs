/*
 * Singleton that creates dialogs from its prefab list or from Resources and parents them under
 * itself. It shows queued dialogs one at a time over a backdrop. QueueDialogue starts the display
 * only when nothing is showing. After that, each dialog's Close calls NextDialog, which either
 * opens the next dialog or hides the backdrop when the queue is empty. EmptyQueue drops everything
 * at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DADialogManager : SingletonBase<DADialogManager>
{
    public DADialog[] DialogPrefabs;

    private FadeScreen _fadeBackground;
    private IEnumerator _fadeRoutine;

    /// <summary>
    /// Dialogs waiting to be shown; the dialog on screen is held in currentDialog, not here.
    /// </summary>
    private Queue<DADialog> _dialogQueue;
    private DADialog currentDialog;

    public enum DADialogType
    {
        TutorialDialog = 0,
        InfoScrollDialog,
        BoughtItemDialog,
        InfoBeforeBuyingDialog,
        InfoProbabilities,
        ItemReward,
        PlayWoWDialog
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        _dialogQueue = new Queue<DADialog>();

        // The backdrop must be a child object; it is found even when inactive and starts hidden.
        _fadeBackground = GetComponentInChildren<FadeScreen>(true);
        _fadeBackground.gameObject.SetActive(false);
    }

    /// <summary>
    /// Example: queuing three dialogs on an idle manager fades the backdrop in and opens the first.
    /// Each Close opens the next one. The Close after the third finds the queue empty and hides the
    /// backdrop.
    /// </summary>
    public void NextDialog()
    {
        if (_dialogQueue.Count > 0)
        {
            if (currentDialog == null && !_fadeBackground.IsActive)
            {
                FadeIn();
            }
            currentDialog = _dialogQueue.Dequeue();
            currentDialog.Open();
        }
        else
        {
            currentDialog = null;
            if (_fadeBackground.IsActive)
            {
                FadeOut();
            }
        }
    }

    public void QueueDialogue(DADialog dialog)
    {
        _dialogQueue.Enqueue(dialog);

        // currentDialog is reset when the queue runs empty. Once its object is destroyed, Unity's
        // overloaded equality also makes it compare equal to null.
        if (currentDialog == null)
        {
            NextDialog();
        }
    }

    public DADialog CreateDialog(DADialogType type)
    {
        DADialog _dialog = null;
        for (int i = 0; i < this.DialogPrefabs.Length; i++)
        {
            if (this.DialogPrefabs[i].DialogType == type)
            {
                _dialog = Instantiate(DialogPrefabs[i]);
            }
        }

        if (_dialog == null)
        {
            Debug.LogError("Dialog Prefab of type " + type + " not found!");
            return null;
        }
        // SetParent keeps the world transform, so the local scale is reset to one afterwards.
        _dialog.transform.SetParent(this.transform);
        _dialog.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        return _dialog;
    }

    public DADialog CreateDialogFromResource(string resourcePath)
    {
        // The loaded prefab must carry a DADialog component on its root object.
        GameObject _prefab = Resources.Load<GameObject>(resourcePath);

        DADialog _dialog = Instantiate(_prefab).GetComponent<DADialog>();
        _dialog.transform.SetParent(this.transform);
        _dialog.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        return _dialog;
    }

    public void EmptyQueue()
    {
        while (_dialogQueue.Count > 0)
        {
            // Queued and current dialogs are destroyed directly, without their close animations.
            Destroy(_dialogQueue.Dequeue().gameObject);
        }
        if (currentDialog != null)
        {
            Destroy(currentDialog.gameObject);
        }
        FadeOut();
    }

    private void FadeIn()
    {
        if (_fadeRoutine != null)
        {
            StopCoroutine(_fadeRoutine);
        }
        _fadeRoutine = FadeInRoutine();
        StartCoroutine(_fadeRoutine);
    }

    private void FadeOut()
    {
        _fadeBackground.gameObject.SetActive(false);
    }

    private IEnumerator FadeInRoutine()
    {
        yield return StartCoroutine(_fadeBackground.GetFadeInAnimation());
    }
    private IEnumerator FadeOutRoutine()
    {
        yield return StartCoroutine(_fadeBackground.GetFadeOutAnimation());
    }

    /// <summary>
    /// Counts only the dialogs still waiting, not the one on screen.
    /// </summary>
    public int GetQueueLenght()
    {
        return _dialogQueue.Count;
    }
}
