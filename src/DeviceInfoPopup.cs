/*
 * Opens the privacy policy document through the platform's URL handler when its button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeviceInfoPopup : MonoBehaviour 
{
	public Text description;

	public void OnClickPrivacyPolicy()
	{
		Application.OpenURL("http://www.studio.example/pdf/privacy_policy.pdf");
	}
}
