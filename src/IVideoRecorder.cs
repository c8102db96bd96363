/*
 * A gameplay recorder: whether the device supports it, start, pause, resume and stop a recording,
 * and play the last one back, calling onPlaybackFinished when the player closes it.
 */
using System;

public interface IVideoRecorder
{
	bool IsSupported();
	void StartRecording();
	void PauseRecording();
	void ResumeRecording();
	void StopRecording();
	void PlayLastRecording(Action onPlaybackFinished = null);
}
