/*
 * Slides the camera vertically over 0.3 s between its in-level height and a higher height that
 * takes it off the menu. Awake derives both heights from the level height and CameraResizer's
 * target orthographic height, and may start the camera hidden. hideCamera and showCamera each
 * start one slide.
 */
using System.Collections;
using UnityEngine;

public class CameraMover : MonoBehaviour
{
    private Camera _camera;

    public float cameraOffMenuHeight;
    public float originalCameraHeight;
    public bool hiddenAtStart = true;

    void Awake()
    {
        _camera = GetComponent<Camera>();
        // For example, with half the level height at 540 and an ortho height of 360, the camera
        // rests at 180 and hides at (540 + 360) × 2 = 1800.
        originalCameraHeight = Utils.GlobalConstants.LevelHeightInPixels / 2f - _camera.GetComponent<CameraResizer>().TargetOrthoHeight();
        cameraOffMenuHeight = (Utils.GlobalConstants.LevelHeightInPixels / 2f + _camera.GetComponent<CameraResizer>().TargetOrthoHeight()) * 2;

        if (hiddenAtStart) {
            transform.position = new Vector3(transform.position.x, cameraOffMenuHeight, transform.position.z);
        }

    }
	
    public void hideCamera()
    {
        StartCoroutine(moveCamera(cameraOffMenuHeight));
    }

    public void showCamera()
    {
        StartCoroutine(moveCamera(originalCameraHeight));
    }

    /// <summary>
    /// Moves linearly from the y held when the slide began; at 0.15 s of 0.3 s the camera is
    /// halfway. The final frame snaps exactly to the target. Earlier slides are not stopped, so
    /// overlapping hide and show calls both write y every frame.
    /// </summary>
    private IEnumerator moveCamera(float cameraTargetPosition)
    {
        float time = 0;
        float lerpTime = 0.3f;
        bool finishedLerping = false;
        float cameraOriginalPosition = transform.position.y;
        while (!finishedLerping)
        {
            time += Time.deltaTime;
            if (time >= lerpTime)
            {
                transform.position = new Vector3(transform.position.x, cameraTargetPosition, transform.position.z);
                finishedLerping = true;
            }
            else
            {
                float distanceToBeTraveled = cameraOriginalPosition + ((time / lerpTime) * (cameraTargetPosition - cameraOriginalPosition));
                transform.position = new Vector3(transform.position.x, distanceToBeTraveled, transform.position.z);
            }
            yield return null;
        }
    }
}
