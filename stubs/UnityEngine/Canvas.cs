// Stand-in for the Unity engine (UnityEngine core, UI and text rendering parts): Canvas, CanvasGroup, RectOffset,
// FontStyle, TextAnchor, CharacterInfo and the Font glyph queries (no glyphs are rasterised here).
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }

		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public struct CharacterInfo
	{
		public int advance { get; set; }
	}

	public sealed partial class Font
	{
		public int fontSize { get; internal set; }

		public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }

		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
		{
			info = default(CharacterInfo);
			return false;
		}
	}
}
