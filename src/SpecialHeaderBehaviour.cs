/*
 * Shows the header image whose setting name matches the given text, ignoring case, and hides all
 * the others. If no setting matches, it shows the text header with that text instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialHeaderBehaviour : MonoBehaviour {
  [SerializeField] private Text _textHeader;
  [SerializeField] private GameObject _textHeaderGameObject;
  [SerializeField] private HeaderSetting[] _headerSettings;
  
  public void SetHeader (string text) {
    var showText = true;
    foreach (var setting in _headerSettings) {
      // Every matching setting is activated, so duplicate names show several images at once.
      if (setting.name.ToLower() == text.ToLower()) {
        setting.imageGameObject.SetActive(true);
        showText = false;
      }else{
        setting.imageGameObject.SetActive(false);
      }
    }
    _textHeaderGameObject.SetActive(showText);
    if (showText) { _textHeader.text = text; }
  }

  [System.Serializable]
  public class HeaderSetting {
    public string name = "spider park attack";
    public GameObject imageGameObject;
  }
}
