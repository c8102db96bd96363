/*
 * Keeps this renderer on the "ui" sorting layer, one order above a canvas. Update looks for the
 * Canvas on canvasObject each frame until one exists, then copies its order every frame.
 */
using UnityEngine;

public class CopySortingFromCanvas : MonoBehaviour {
	public GameObject canvasObject;

	private Canvas _canvas;
	private Renderer _renderer;
	// Use this for initialization
	void Start ()
	{
		_renderer = GetComponent<Renderer>();
		_renderer.sortingLayerName = "ui";
	}
	
	// Update is called once per frame
	void Update () {
		if (_canvas != null) {
			_renderer.sortingOrder = _canvas.sortingOrder+1;
		} else if (canvasObject.GetComponent<Canvas>()) {
			_canvas = canvasObject.GetComponent<Canvas> ();
		}
	}
}
