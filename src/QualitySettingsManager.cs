/*
 * Caps the frame rate at 60 and, on request, runs a coroutine that samples frames per second for
 * testTime seconds. Each end-of-frame step counts a frame and adds the real time elapsed. Once
 * measureInterval has built up, frames divided by that time is recorded and both counters reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QualitySettingsManager : MonoBehaviour {
    public float measureInterval;
    public float testTime = 60f;
    public int fpsThreshold = 60;
    public int thresholdDelta = 5;
    
    bool _testIsRunning = false;
    
    private void Awake() {
        Application.targetFrameRate = 60;

        // A zero or negative interval would record on every frame, so half a second is used
        // instead.
        if ( measureInterval <= 0f ) {
            measureInterval = 0.5f;
        }
    }

    private void Start() {
    }
    
    #region Public methods

    public void RunFrameRateTest() {
        if(!_testIsRunning) {
            _testIsRunning = true;
            StartCoroutine(TestFrameRate());
        }
        else {
            Debug.LogError("ERROR! Framerate test already running!");
        }
    }

    #endregion

    #region Private methods

    private void ChangeQualitySettingsForAppleDevices() {
    }

    private IEnumerator TestFrameRate() {
        // BEGIN MEASURE FPS CODE
        int frames = 0;
        float accumulatedTime = 0f;
        float previousMeasureTime = Time.realtimeSinceStartup;
        List<int> fpsRecords = new List<int>();

        // testTime is counted down in place, so a later run starts with whatever remains of it.
        while ( testTime > 0 ) {
            ++frames;
            accumulatedTime += Time.realtimeSinceStartup - previousMeasureTime;
            previousMeasureTime = Time.realtimeSinceStartup;

            if ( accumulatedTime >= measureInterval ) {
                // Example: 30 frames over 0.5 seconds records 60.
                int fps = (int)( frames / accumulatedTime );

                fpsRecords.Add(fps);

                accumulatedTime = 0.0f;
                frames = 0;
            }

            testTime -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        _testIsRunning = false;
    }
    #endregion
}
