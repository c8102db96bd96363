/*
 * Time pickup: the first collider whose parent's CarBehavior belongs to player 1 adds TimeAddition
 * to the scene timer, shows a floating effect and destroys the pickup. Ground and driveable
 * surfaces are ignored. _collected keeps a second trigger before the deferred Destroy from
 * counting twice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AddTime : MonoBehaviour
{
    private bool _collected;

    private BaseScene _sceneScript;
    public GameObject addTimeEffect;

    public int TimeAddition = 2;

    private void Awake()
    {
        // The scene manager object named by Loader.SCENE_MANAGER_NAME must already exist when the
        // pickup wakes.
        this._sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (this._collected)
        {
            return;
        }
        var other = collider.gameObject;
        if (other.tag.Equals("Ground"))
        {
            return;
        }
        if (other.tag.Equals("DriveableSurface"))
        {
            return;
        }
        if (other.transform.parent != null)
        {
            CarBehavior CarScript = other.transform.parent.GetComponent<CarBehavior>();

            if (CarScript != null && CarScript.GetPlayer() == 1)
            {
                this._collected = true;

                this._sceneScript.AddToGameTimer(this.TimeAddition);
                Debug.Log("Added time: " + this.TimeAddition);

                GameObject effect = Instantiate(this.addTimeEffect);
                effect.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 0.0f);
                var text = effect.GetComponentInChildren<Text>();
                // A positive addition shows green text; zero or a negative addition shows yellow.
                if (this.TimeAddition > 0)
                {
                    text.color = new Color32(68, 169, 55, 255);
                }
                else
                {
                    text.color = new Color32(255, 248, 52, 255);
                }
                effect.GetComponentInChildren<ShowCoinUpdate>().Show(this.TimeAddition);

                Destroy(base.gameObject);
            }
        }
    }
}
