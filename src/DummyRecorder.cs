/*
 * The recorder for a device that cannot record: it is not supported, records nothing and has
 * nothing to play back.
 */
using System;

public class DummyRecorder : IVideoRecorder
{
	public bool IsSupported()
	{
		return false;
	}

	public void StartRecording()
	{
	}

	public void PauseRecording()
	{
	}

	public void ResumeRecording()
	{
	}

	public void StopRecording()
	{
	}

	public void PlayLastRecording(Action onPlaybackFinished = null)
	{
	}
}
