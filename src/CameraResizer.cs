/*
 * Sets the camera's orthographic size once at Start so the visible width matches the level width.
 * The size is capped by the level height and given a fixed minimum on extra-wide screens.
 */
using Utils;
using UnityEngine;

public class CameraResizer : MonoBehaviour
{
    private float editorAspectRatio;

    void Start()
    {
        ResizeCamera();
    }

    void Update()
    {

    }

    public float TargetOrthoHeight()
    {
        Camera cam = GetComponent<Camera>();

        float horizontalFOV = GlobalConstants.LevelWidthInPixels / 2;
        float currentRatio = (float)Screen.width / (float)Screen.height;
        float currentVerFOV = cam.orthographicSize * currentRatio;

        // The current size cancels out, leaving half the level width divided by the aspect. For
        // example, 512 divided by 16/9 gives 288.
        float newSize = cam.orthographicSize / (currentVerFOV / horizontalFOV);

        if ((newSize * 2) > GlobalConstants.LevelHeightInPixels)
        {
            newSize = GlobalConstants.LevelHeightInPixels / 2;
        }

        // This floor is applied after the height cap, so it overrides the cap.
        if ( SingletonBase<GameManager>.Instance.IsExtraWideScreen() && newSize < 127.65033f )
        {
            newSize = 127.65033f;
        }

        return newSize;
    }

    void ResizeCamera()
    {
        GetComponent<Camera>().orthographicSize = TargetOrthoHeight();
    }
}
