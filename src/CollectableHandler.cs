/*
 * Shows collectables one at a time in array order. Start links every item back to this handler and
 * hides all but the first. Each ObjectCollected call from an item activates the next non-null
 * entry and plays its appear effect. Null slots are skipped, and once the index passes the end
 * nothing more appears.
 */
using UnityEngine;
using Utils;

public class CollectableHandler : MonoBehaviour
{
    public GameObject[] collectables;

    private int _currentObjectIndex;

    private void Start()
    {
        this._currentObjectIndex = 0;
        // Start reads a component from every entry, so each slot must hold an object when the
        // scene starts.
        for (int i = 0; i < this.collectables.Length; i++)
        {
            this.collectables[i].GetComponent<CollectableItemBehavior>().handler = this;
            if (i != this._currentObjectIndex)
            {
                this.collectables[i].SetActive(false);
            }
        }
    }

    public void ObjectCollected()
    {
        if (++this._currentObjectIndex < this.collectables.Length)
        {
            if (this.collectables[this._currentObjectIndex] != null)
            {
                this.collectables[this._currentObjectIndex].SetActive(true);
                this.collectables[this._currentObjectIndex].GetComponent<CollectableItemBehavior>().playAppearEffect();
            }
            else
            {
                while (++this._currentObjectIndex < this.collectables.Length)
                {
                    if (this.collectables[this._currentObjectIndex] != null)
                    {
                        this.collectables[this._currentObjectIndex].SetActive(true);
                        this.collectables[this._currentObjectIndex].GetComponent<CollectableItemBehavior>().playAppearEffect();
                        break;
                    }
                }
            }
        }
    }
}
