/*
 * Base class for pop-up dialogs. Open and Close run scale-in and scale-out coroutines taken from a
 * ScaleAnimationEffect on the same object. Close also hands control back to the dialog manager so
 * the next queued dialog can appear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DADialog : MonoBehaviour
{
    public DADialogManager.DADialogType DialogType;

    /// <summary>
    /// Holds the running open or close animation, so a new one can stop it first and the two never
    /// run together.
    /// </summary>
    private IEnumerator _routine;

    public virtual void Open()
    {
        this.gameObject.SetActive(true);
        if (_routine != null)
        {
            StopCoroutine(_routine);
        }
        _routine = OpenRoutine();
        StartCoroutine(_routine);
    }

    public virtual void Close()
    {
        if (_routine != null)
        {
            StopCoroutine(_routine);
        }
        _routine = CloseRoutine();
        StartCoroutine(_routine);

        // NextDialog runs right away, so the next dialog opens while this one is still scaling
        // out.
        if (DADialogManager.Instance != null)
        {
            DADialogManager.Instance.NextDialog();
        }
    }

    protected virtual IEnumerator OpenRoutine()
    {
        ScaleAnimationEffect animationComponent = this.GetComponent<ScaleAnimationEffect>();
        if (animationComponent != null)
        {
            yield return animationComponent.GetScaleInAnimation();
        }
        else
        {
            Debug.LogError("");
            yield return null;
        }
    }

    protected virtual IEnumerator CloseRoutine()
    {
        ScaleAnimationEffect animationComponent = this.GetComponent<ScaleAnimationEffect>();
        if (animationComponent != null)
        {
            yield return StartCoroutine(animationComponent.GetScaleOutAnimation(false));
        }
        else
        {
            Debug.LogError("");
            yield return null;
        }

        // The dialog removes itself once the scale-out finishes, so it is never reused after
        // closing.
        Destroy(this.gameObject);
    }
}
