/*
 * Debug overlay that writes frames per second, averaged over measureInterval seconds of real time,
 * into the Text on the same object. It removes itself in non-debug builds or when GameManager
 * turns the counter off.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FpsCounter : MonoBehaviour
{
    public float measureInterval;

    private Text label;
    private int frames;
    private float accumulatedTime;
    private float previousMeasureTime;

    private void Awake()
    {
        if (!Debug.isDebugBuild)
        {
            Destroy(gameObject);
        }
    }

    void Start () 
    {
        // Destroy is deferred to the end of the frame, so the lines below still run on an object
        // that is about to go.
        if(SingletonBase<GameManager>.Instance.showFPSCounter == false) 
		{
			Destroy(gameObject);
		}
        label = GetComponent<Text>();
        // A zero or negative inspector value falls back to 0.5 s.
        if(measureInterval <= 0f) 
        {
            measureInterval = 0.5f;
        }
	}
	
	void Update () 
    {
        frames++;
        // Real time ignores timeScale. Example: 30 frames over 0.5 s gives (int)(30 / 0.5) = 60.
        // The first frame adds the full time since startup, because previousMeasureTime starts at
        // 0.
        accumulatedTime += Time.realtimeSinceStartup - previousMeasureTime;
        previousMeasureTime = Time.realtimeSinceStartup;
        if(accumulatedTime >= measureInterval)
        {
            int fps = (int) (((float) frames) / accumulatedTime);
            label.text = "Fps " + fps;
            accumulatedTime = 0f;
            frames = 0;
        }
	}
}
