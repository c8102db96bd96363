/*
 * Shows an info icon on a collection slot button, or a localized coming-soon text with the button
 * disabled when the slot's item is not allowed in the current theme template. Refresh first runs
 * the base one-time initialization, then looks the item up by the parent
 * CollectionSlotController's type and id.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionAchievementButton : CollectionButton
{
    [SerializeField] private GameObject infoIcon;
    [SerializeField] private GameObject infoText;

    public GameObject InfoIcon
    {
        get
        {
            // Finds the first Image under the child named Content (Content itself counts if it has
            // one) and caches its object.
            if (infoIcon == null)
            {
                var buttonContent = transform.Find("Content").gameObject;
                infoIcon = buttonContent.gameObject.GetComponentInChildren<Image>().gameObject;
            }

            return infoIcon;
        }
    }

    public GameObject InfoText
    {
        get
        {
            if (infoText == null)
            {
                var buttonContent = transform.Find("Content").gameObject;
                var textField = buttonContent.gameObject.GetComponentInChildren<Text>();

                // Returns null without caching when Content has no Text, so the search repeats on
                // every access.
                if (textField == null)
                {
                    return null;
                }

                infoText = textField.gameObject;
            }
            
            return infoText;
        }
    }
    
    public override void Refresh()
    {
	    base.Refresh();
	    
	    var slotController = GetComponentInParent<CollectionSlotController>();
	    ContentInfoScriptable info = SingletonBase<ResourceManagerMono>.Instance.GetContentInfoForItem(
		    slotController.itemType, slotController.id);

	    if (info != null)
	    {
		    if (!info.IsAllowedInCurrentThemeTemplate())
		    {
			    Debug.Log("This item is limited to theme: " + info.exclusiveToThemeTemplate);
			    
			    var buttonController = GetComponent<SoundButton>();
			    // The else branch re-enables the SoundButton once the item becomes allowed on a
			    // later refresh.
			    buttonController.enabled = false;
			    
			    InfoIcon.SetActive(false);
			    
			    InfoText.SetActive(true);
			    InfoText.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("coming_soon");
		    }
		    else
		    {
			    // The text child is optional in this state, so it is hidden only when present.
			    if (InfoText != null)
			    {
				    InfoText.SetActive(false);
			    }
			    
			    InfoIcon.SetActive(true);
			    GetComponent<SoundButton>().enabled = true;
		    }
	    }
	    else
	    {
		    Debug.LogError("ERROR! Info is null");
	    }
    }
}
