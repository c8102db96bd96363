/*
 * Plays a random crash sound, louder for harder hits, and a splash when the car enters a
 * Water-tagged trigger; both sounds are rate-limited.
 */
using UnityEngine;

public class CarCollisionSounds : MonoBehaviour
{	
    public string[] crashSoundKeys = new string[]{ 
		"AutoCrash1",
		"AutoCrash2",
		"AutoCrash3",
		"AutoCrash4"
	};
		
    private float _maxCollisionMagnitude = 220.0f;
    private float _minCollisionMagnitude = 100.0f;

    private float _lastSoundTriggered = 0.0f;
    private float _lastWaterSoundTriggered = 0.0f;

    public string enterWaterSoundKey = "WaterIn";

	
	/// <summary>
	/// The 0.25 s window restarts on any collision, even a soft one that plays nothing. A relative
	/// speed of 160 gives (160-100)/120 = 0.5, and anything above 196 is held at 0.8.
	/// </summary>
	void OnCollisionEnter2D (Collision2D col) 
	{
        float deltaSoundTime = Time.time - _lastSoundTriggered;
        if(deltaSoundTime > 0.25f)
        {
            _lastSoundTriggered = Time.time;
            if(col.relativeVelocity.magnitude > _minCollisionMagnitude)
            {
                float audio = (col.relativeVelocity.magnitude - _minCollisionMagnitude) / (_maxCollisionMagnitude - _minCollisionMagnitude);
                audio = Mathf.Clamp(audio, 0.0f, 0.8f);
                AudioManager.Instance.PlayRandomFXOneShot(crashSoundKeys, audio);
            }
        }
    }

    void OnTriggerEnter2D (Collider2D other)
	{
        if(other.CompareTag("Water"))
        {
            float deltaSoundTime = Time.time - _lastWaterSoundTriggered;
            // Splashes at most once every 1.51 s.
            if (deltaSoundTime > 1.51f)
            {
                _lastWaterSoundTriggered = Time.time;
                AudioManager.Instance.FXPlayOneShot(enterWaterSoundKey);
            }
        }
    }
}
