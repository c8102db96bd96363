/*
 * Marks a menu object the tutorial points at: HighLight shows its highlight object and
 * Unhighlight hides it again.
 */
using UnityEngine;

public class HighlightableTutorialObject : MonoBehaviour
{
	public GameObject highlight;

	public void HighLight()
	{
		highlight.SetActive(true);
	}

	public void Unhighlight()
	{
		highlight.SetActive(false);
	}
}
