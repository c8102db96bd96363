/*
 * The camera of the arena's big background screen. It either shows the whole scene from where it
 * was placed or follows a transform (a helmet, the ball). It also keeps the last seconds of what it
 * followed, so that at the start of the next round the screen can replay them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class BgScreen : MonoBehaviour
{
	public float followSize = 120f;
	public float recordingLength = 3f;

	private Camera _camera;
	private Vector3 _wholeScenePosition;
	private float _wholeSceneSize;
	private Transform _target;
	private readonly List<Vector3> _recording = new List<Vector3>();
	private bool _playingBack;

	private void Awake()
	{
		_camera = GetComponent<Camera>();
		_wholeScenePosition = transform.localPosition;
		_wholeSceneSize = _camera.orthographicSize;
	}

	public void FollowTransform(Transform target)
	{
		_target = target;
		_camera.orthographicSize = followSize;
	}

	public void ViewWholeScene()
	{
		_target = null;
		transform.localPosition = _wholeScenePosition;
		_camera.orthographicSize = _wholeSceneSize;
	}

	public bool CanShowRecording()
	{
		return _recording.Count > 0 && !_playingBack;
	}

	public float GetRecordingDuration()
	{
		return _recording.Count * Time.unscaledDeltaTime;
	}

	public void StartPlayback()
	{
		StartCoroutine(Playback(new List<Vector3>(_recording)));
		_recording.Clear();
	}

	private IEnumerator Playback(List<Vector3> frames)
	{
		_playingBack = true;
		_camera.orthographicSize = followSize;
		foreach (Vector3 frame in frames) {
			transform.position = frame;
			yield return null;
		}
		_playingBack = false;
	}

	private void LateUpdate()
	{
		if (_target == null || _playingBack) {
			return;
		}
		transform.position = new Vector3(_target.position.x, _target.position.y, transform.position.z);
		_recording.Add(transform.position);
		if (_recording.Count > recordingLength / Time.unscaledDeltaTime) {
			_recording.RemoveAt(0);
		}
	}
}
