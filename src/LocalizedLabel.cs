/*
 * Fills the Text on the same object with a translated string and font, and refreshes it whenever
 * the language changes. Text comes from the key alone, from the key joined by a space to a second
 * key, or from the key formatted with replacement strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedLabel : MonoBehaviour
{
	/// <summary>
	/// The manager reference is set here, so SetText does nothing until Start has run. This
	/// includes the language events received after OnEnable, which runs first.
	/// </summary>
	private void Start()
	{
		this._lman = SingletonBase<LocalizationManager>.Instance;
		this._text = base.GetComponent<Text>();
		this.SetText();
	}

	private void OnEnable()
	{
		// The handler is subscribed only while the object is enabled, and removed in OnDisable.
		LocalizationManager.LanguageChanged += this.SetText;
		this.SetText();
	}

	private void OnDisable()
	{
		LocalizationManager.LanguageChanged -= this.SetText;
	}

	public void SetKey(string key)
	{
		// Clearing the replacements makes the plain key win on the next refresh. A non-empty
		// compositeString still takes precedence.
		this.localizationKey = key;
		this.localizationReplaceStrings = null;
		this.SetText();
	}

	/// <summary>
	/// Called before Start, this only stores the values. They are shown when Start runs.
	/// </summary>
	public void SetKey(string key, string[] localizationReplaceStrings)
	{
		this.localizationKey = key;
		this.localizationReplaceStrings = localizationReplaceStrings;
		this.SetText();
	}

	private void SetText()
	{
		if (this._lman == null)
		{
			return;
		}
		if (this.useAlternativeFont)
		{
			this._text.font = this._lman.GetAlternativeFont();
		}
		else
		{
			this._text.font = this._lman.GetCurrentFontFamily();
		}
		// compositeString is treated as a second key. Its translation follows the first key's,
		// separated by a space.
		if (!string.IsNullOrEmpty(this.compositeString))
		{
			string @string = this._lman.GetString(this.localizationKey);
			string string2 = this._lman.GetString(this.compositeString);
			this._text.text = @string + " " + string2;
		}
		else if (this.localizationReplaceStrings != null && this.localizationReplaceStrings.Length > 0)
		{
			this._text.text = this._lman.GetFormattedString(this.localizationKey, this.localizationReplaceStrings);
		}
		else
		{
			this._text.text = this._lman.GetString(this.localizationKey);
		}
	}

	public string localizationKey;

	private LocalizationManager _lman;

	public string[] localizationReplaceStrings;

	public string compositeString;

	private Text _text;

	public bool useAlternativeFont;
}
