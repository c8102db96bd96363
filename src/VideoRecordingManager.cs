/*
 * Holds the recorders and the recording metadata. Initialize sets videoRecorder to a DummyRecorder
 * with fresh metadata and leaves highlightRecorder unassigned, and ResetMetaData replaces the
 * metadata object.
 */
using UnityEngine;

public class VideoRecordingManager
{
    public IVideoRecorder videoRecorder;
    public IVideoRecorder highlightRecorder;
    public EveryplayMetadata metadata;

    public VideoRecordingManager()
    {
    }

    public void Initialize()
    {
        videoRecorder = new DummyRecorder();
        metadata = new EveryplayMetadata();
    }

    public void ResetMetaData()
    {
        metadata = new EveryplayMetadata();
    }

}
