/*
 * Mirrors the camera's view left to right by scaling the projection's x axis by -1 before each
 * cull.
 */
using UnityEngine;

public partial class CameraFlipper : MonoBehaviour
{
	void Awake()
	{
		flipVector = new Vector3(-1.0f, 1.0f, 1.0f);
		camera = GetComponent<Camera>();
	}

	void OnPreCull()
	{
		// Resetting both matrices first keeps the flip from compounding every frame.
		camera.ResetWorldToCameraMatrix();
		camera.ResetProjectionMatrix();
		camera.projectionMatrix = camera.projectionMatrix * Matrix4x4.Scale(flipVector);
	}

	void OnPreRender()
	{
		// A mirrored projection reverses winding, so culling is inverted only for this camera's
		// render.
		GL.invertCulling = true;
	}

	void OnPostRender()
	{
		GL.invertCulling = false;
	}

	private Camera camera;
}
