/*
 * Measures frame rate when UpdateFPS is called once per frame. Frames are counted over windows of
 * at least 0.1 seconds of real time, and each window yields one FPS value. A running total, count
 * and minimum build the average and worst figures.
 */
using UnityEngine;

public class FramesPerSecond
{
    private int _frames;
    private float _accumulatedTime;
    private float _measureInterval = 0.1f;
    private float _previousMeasureTime;
    private int _total;
    private int _numberOfMeasures;
    private int _minFps = 1000000;
    private int _fps;

    public void UpdateFPS()
    {
        _frames++;
        // On the first call _previousMeasureTime is 0, so that window spans all time since
        // startup.
        _accumulatedTime += Time.realtimeSinceStartup - _previousMeasureTime;

        _previousMeasureTime = Time.realtimeSinceStartup;

        if (_accumulatedTime >= _measureInterval)
        {
            // For example, 6 frames in 0.1 seconds gives 60.
            _fps = (int)(_frames / _accumulatedTime);

            // Zero readings are kept out of the minimum but still go into the total and count.
            if (_fps < _minFps && _fps != 0) {
                _minFps = _fps;
            }

            _total += _fps;
            _numberOfMeasures++;

            _accumulatedTime = 0;
            _frames = 0;
        }
    }

    public int GetAverageFPS()
    {
        // Before any window completes, this divides 0 by 0, so call it only after at least one
        // measure.
        return (int)((float)_total / (float)_numberOfMeasures);
    }

    public int GetFPS()
    {
        return _fps;
    }

    public void ResetFPSCounter()
    {
        // The window in progress and the last FPS value are kept across a reset.
        _total = 0;
        _numberOfMeasures = 0;
        _minFps = 1000000;
    }

    public int GetMinFPS()
    {
        return _minFps;
    }
}
