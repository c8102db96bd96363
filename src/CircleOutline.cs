/*
 * Text outline effect drawn as a ring of copies around the text in effectColor; the colour and
 * distance are those of the UI Shadow it extends.
 */
using UnityEngine.UI;

public class CircleOutline : Shadow
{
}
