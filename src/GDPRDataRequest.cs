/*
 * Runs the personal data request form. The player picks retrieval or erasure, enters an email and
 * ticks the acknowledgement, and SendRequest checks all three before asking the platform for the
 * advertising identifier. That callback (or SendRequest itself where the platform can't ask) starts
 * Upload, which posts the request type, email, identifier, a ukai value and the game name as a
 * form. On success of an erasure or its cancelling it records in DataCollectionSettings whether an
 * erasure is now pending, and any success hides the popup. That flag makes
 * Start and the erasure option offer cancelling instead of erasing.
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GDPRDataRequest : MonoBehaviour
{
    [SerializeField] private GameObject checkmarkDataRetrieve;
    [SerializeField] private GameObject checkmarkDataErasure;
    [SerializeField] private GameObject checkmarkUnderstood;
    [SerializeField] private InputField emailText;
    [SerializeField] private Text errorMessage;

    [SerializeField] private Text erasureText;
    [SerializeField] private Text erasureSubText;

    /// <summary>
    /// Sent as it is if the identifier callback never replaces it.
    /// </summary>
    private string adId = "empty";
    private string gameName = "driveahead!";
    private string requestType = string.Empty;

    void Start()
    {
        // The 30-day figure is a fixed argument, the same in both branches.
        if (!DataCollectionSettings.IsDataRemovalRequested) {
            erasureText.text = SingletonBase<LocalizationManager>.Instance.GetString("erase_all_data");
            erasureSubText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("you_can_cancel_this_process_within_x_days", "30");
        } 
        else {
            erasureText.text = SingletonBase<LocalizationManager>.Instance.GetString("cancel_erasure");
            erasureSubText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString("you_have_x_days_to_cancel_this_request", "30");
        }
    }

    public void SendRequest()
    {
        var isEmail = IsEmail();
        if (!isEmail)
        {
            errorMessage.color = new Color(1f, 0f, 0f, 1f);
            errorMessage.text = SingletonBase<LocalizationManager>.Instance.GetString("invalid_email");
            return;
        }
        // Hides the error only by alpha, so a later check can reuse the same label.
        errorMessage.color = new Color(1f, 0f, 0f, 0f);

        // The checks run in the order email, type, acknowledgement, and only the first failure is
        // shown.
        if (requestType.Equals(string.Empty))
        {
            errorMessage.color = new Color(1f, 0f, 0f, 1f);
            errorMessage.text = SingletonBase<LocalizationManager>.Instance.GetString("select_request_type");
            return;
        }

        if (!checkmarkUnderstood.activeInHierarchy)
        {
            errorMessage.color = new Color(1f, 0f, 0f, 1f);
            errorMessage.text = SingletonBase<LocalizationManager>.Instance.GetString("accept_the_terms_first");
            return;
        }

        // Upload starts from this callback, so the form is sent after the identifier request
        // answers; where the platform can't ask for it, it starts at once with no identifier.
        if (!Application.RequestAdvertisingIdentifierAsync(
            (string advertisingId, bool trackingEnabled, string error) =>
            {
                adId = advertisingId;
                Debug.Log("advertisingId " + advertisingId + " " +
                    trackingEnabled + " " + error);
                StartCoroutine(Upload());
            }
        ))
        {
            StartCoroutine(Upload());
        }
    }

    public bool IsEmail()
    {
        // The top-level part must be 2 to 4 letters or 1 to 3 digits, and the anchors make leading
        // or trailing spaces fail.
        var regex = new Regex(@"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");

        var match = regex.Match(emailText.text);

        return match.Success;
    }

    public void OnClickDataRetrieve()
    {
        checkmarkDataRetrieve.SetActive(true);
        checkmarkDataErasure.SetActive(false);

        requestType = "retrieve";
    }

    public void OnClickDataErasure()
    {
        checkmarkDataRetrieve.SetActive(false);
        checkmarkDataErasure.SetActive(true);

        // The same option sends cancelErasure once an erasure is pending.
        if (!DataCollectionSettings.IsDataRemovalRequested) {
            requestType = "erasure";
        }
        else {
            requestType = "cancelErasure";
        }
    }

    public void OnClickIUnderstood()
    {
        // Reads activeInHierarchy, so a checkmark under an inactive parent counts as unticked.
        checkmarkUnderstood.SetActive(!checkmarkUnderstood.activeInHierarchy);
    }

    private IEnumerator Upload()
    {
        var form = new WWWForm();

        form.AddField("type", requestType);
        form.AddField("email", emailText.text);
        form.AddField("adId", adId);
        form.AddField("ukai", SingletonBase<CleverTapController>.Instance.GetUKAI());
        form.AddField("gameName", gameName);

        var dataRequestServiceUrl = "https://data-request.example/";

        using (UnityWebRequest www = UnityWebRequest.Post(dataRequestServiceUrl, form))
        {
            yield return www.SendWebRequest();

            // On failure nothing is changed and the popup stays open.
            if (www.isNetworkError || !string.IsNullOrEmpty(www.error)) {
                Debug.LogError(www.error);
            }
            else
            {
                Debug.Log("Form upload complete!");

                // Only a successful erasure sets the flag and a successful cancelErasure clears it;
                // a retrieve leaves it as it was.
                if (requestType != "retrieve")
                {
                    DataCollectionSettings.IsDataRemovalRequested = requestType == "erasure";
                }

                GetComponent<Popup>().Hide();
            }
            
            www.Dispose();
        }
    }
}
