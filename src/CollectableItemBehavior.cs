/*
 * Collectable that bobs up and down and is picked up only by player 1's car. Update samples the
 * movement curve at the timer divided by _movementTime and scales it by _amplitude above the
 * starting height. On pickup it plays a sound and particles, advances a CollectItems mission
 * condition, and tells the scene and its CollectableHandler. After that it destroys itself.
 */
using JetBrains.Annotations;
using UnityEngine;
using Utils;

public class CollectableItemBehavior : MonoBehaviour
{
    public AnimationCurve movement;

    public bool randomStartPosition;

    [SerializeField]
    private float _amplitude = 4f;
    [SerializeField]
    private float _movementTime = 4f;
    public string audioEffectName = "win1";
    public ParticleSystem particleEffect;
    public ParticleSystem appearEffect;

    private float _startHeight;
    private float _timer;
    private bool _collected;
    private Transform _transform;

    public CollectableHandler handler;

    private void Start()
    {
        this._startHeight = this.transform.position.y;
        this._timer = 0f;
        this._transform = this.transform;

        if (this.randomStartPosition)
        {
            // Starts at a random phase within one movement period.
            this._timer = UnityEngine.Random.Range(0f, 1f) * _movementTime;
        }
    }

    private void Update()
    {
        this._timer += Time.deltaTime;

        // The timer never wraps, so the wrap mode of the curve decides what happens after the
        // first period; with _movementTime 4 and a timer of 6, the curve is evaluated at 1.5.
        this._transform.position = new Vector3(this.transform.position.x, this._startHeight + (this.movement.Evaluate(this._timer / this._movementTime) * this._amplitude), this.transform.position.z);
    }

    public void playAppearEffect()
    {
        if (this.appearEffect != null)
        {
            Instantiate(this.appearEffect, this.transform.position, Quaternion.identity);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (this._collected)
        {
            return;
        }
        var baseScene = UnityEngine.Object.FindObjectOfType<BaseScene>();
        // Nothing can be picked up once the round is over.
        if (baseScene.roundOver)
        {
            return;
        }
        if (other.transform.parent != null)
        {
            CarBehavior CarScript = other.transform.parent.GetComponent<CarBehavior>();

            if (CarScript != null && CarScript.GetPlayer() == 1)
            {
                this._collected = true;

                // An empty name skips the sound.
                if (this.audioEffectName != string.Empty)
                {
                    SingletonBase<AudioManager>.Instance.FXPlayOneShot(this.audioEffectName, false);
                }

                if (this.particleEffect != null)
                {
                    Instantiate(this.particleEffect, this.transform.position, Quaternion.identity);
                }
                if (SingletonBase<MissionManager>.Instance.Mission != null)
                {
                    SingletonBase<MissionManager>.Instance.IncreaseConditionTypeBy(EndConditionType.CollectItems);
                }
                baseScene.ItemCollected(this.gameObject);

                // handler is set by a CollectableHandler in its Start and stays null for items
                // that no handler manages.
                if (this.handler != null)
                {
                    this.handler.ObjectCollected();
                }

                Destroy(this.gameObject);
            }
        }
    }
}
