/*
 * A system clipboard as UniClipboard uses it: one implementation per platform.
 */
public interface IBoard
{
	void SetText(string str);
	string GetText();
}
