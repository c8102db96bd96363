/*
 * Drives the speech bubble for one promotion item: its text, up to two action buttons, a video
 * thumbnail and a dismiss button. Refresh fills the text and either sets up the buttons at once
 * or, with useScaleAnimation, hides them while Update scales the bubble along scaleCurve;
 * SetupItems runs once the timer reaches 1. Hide plays the curve backwards at double speed and
 * then destroys the object. When hideUnderlyingMenu is set, Refresh and Hide switch the main
 * menu's items under the promotion off and back on. Button handlers pass the enclosing IMenuScreen
 * to the item's delegates.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class BobbleheadBubble : MonoBehaviour
{
    public Text textElement;
    public GameObject button1;
    public Text button1Text;
    public GameObject button2;
    public Text button2Text;
    public GameObject replayImage;
    public Text replayText;

    // If true MainMenu under the bobblehead will be hidden
    public bool hideUnderlyingMenu;

    public float scaleSpeed = 1f;

    public SoundButton dismissButton;

    public PromotionItem item;

    IMenuScreen _parentMenu;

    MainMenu _mainMenu;

    float _timer;

    public bool useScaleAnimation;
    public AnimationCurve scaleCurve;

    bool _setupDone;
    bool _hiding;

    // Use this for initialization
    void Start()
    {
        // A bubble refreshed right after creation already has its item when Start runs; one left
        // without an item hides itself.
        _parentMenu = GetComponentInParent<IMenuScreen>();
        if (item == null)
        {
            gameObject.SetActive(false);
        }
    }

    public void Hide()
    {
        // The timer restarts at 0, so the scale-out runs from the curve's end value back to its
        // start.
        _timer = 0;
        _hiding = true;
        _setupDone = true;

        if (hideUnderlyingMenu)
        {
            GetMainMenu().ShowItemsFromUnderPromo(true);
        }
    }

    /// <summary>
    /// Routes through the controller so its hidden state and disappear animation follow; the
    /// controller then hides its current bubble.
    /// </summary>
    public void HideSelected()
    {
        BobbleheadController c = FindObjectOfType<BobbleheadController>();
        c.Hide();
    }

    public void Refresh(PromotionItem item)
    {
        gameObject.SetActive(true);
        item.OnShow();
        _timer = 0;
        _setupDone = false;
        _hiding = false;
        this.item = item;

        if (hideUnderlyingMenu)
        {
            GetMainMenu().ShowItemsFromUnderPromo(false);
        }

        if (dismissButton != null)
        {
            dismissButton.enabled = item.dismissable;
        }

        if (item.dismissable && dismissButton != null)
        {
            // A dismiss click is passed to the controller, which closes the bubble only for
            // dismissable items.
            dismissButton.onClick.AddListener(
                () =>
                {
                    this.GetComponentInParent<BobbleheadController>().DismissSelected();
                }
            );
        }

        LocalizationManager lman = SingletonBase<LocalizationManager>.Instance;

        if (textElement != null)
        {
            if (item.textKeys != null && item.textKeys.Length > 0)
            {
                // With replace strings only the first text key is formatted. Otherwise every key
                // is looked up and each gets its own line, with a newline after the last one too.
                if (item.promotionItemDescriptionReplaceStrings != null
                    && item.promotionItemDescriptionReplaceStrings.Length > 0)
                {
                    // Promotion item has replace strings and needs string formatting
                    textElement.text = lman.GetFormattedString(item.textKeys[0], item.promotionItemDescriptionReplaceStrings);
                }
                else
                {
                    textElement.text = string.Empty;
                    for (int i = 0; i < item.textKeys.Length; i++)
                    {
                        textElement.text += lman.GetString(item.textKeys[i]) + "\n";
                    }
                }
                textElement.gameObject.SetActive(true);
            }
            else
            {
                textElement.gameObject.SetActive(false);
            }
        }

        // Under the scale animation, buttons and the replay image stay hidden until Update
        // finishes scaling in and calls SetupItems.
        if (useScaleAnimation)
        {
            if (replayImage != null)
            {
                replayImage.SetActive(false);
            }
            if (button1 != null)
            {
                button1.SetActive(false);
            }
            if (button2 != null)
            {
                button2.SetActive(false);
            }
        }
        else
        {
            SetupItems();
        }
    }

    /// <summary>
    /// Finds the MainMenu once and caches it.
    /// </summary>
    MainMenu GetMainMenu()
    {
        if (_mainMenu == null)
        {
            _mainMenu = FindObjectOfType<MainMenu>();
        }

        return _mainMenu;
    }

    void SetupItems()
    {
        LocalizationManager lman = SingletonBase<LocalizationManager>.Instance;
        if (item == null)
        {
            Debug.LogWarning("SetupItems called while item is null!");
            return;
        }

        // A button shows only when the item has both its delegate and its text key.
        if (item.btn1Delegate != null && item.btn1TextKey != null)
        {
            button1Text.text = lman.GetString(item.btn1TextKey);
            button1.SetActive(true);
        }
        else
        {
            button1.SetActive(false);
        }

        if (item.btn2Delegate != null && item.btn2TextKey != null)
        {
            button2Text.text = lman.GetString(item.btn2TextKey);
            button2.SetActive(true);
        }
        else
        {
            if (button2 != null)
            {
                button2.SetActive(false);
            }
        }

        // The replay thumbnail takes the loaded video's image and title, and its wiggle movement
        // restarts each time.
        if (item.loadedVideo != null)
        {
            replayImage.GetComponent<RawImage>().texture = item.loadedVideo.thumbImage;
            replayText.text = item.loadedVideo.title;
            replayImage.GetComponent<ConstantWiggleMovement>().Reset();
            replayImage.SetActive(true);
        }
        else
        {
            if (replayImage != null)
                replayImage.SetActive(false);
        }

        // Setup is now complete, so Update stops scaling in.
        _setupDone = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!_setupDone && !_hiding)
        {
            if (useScaleAnimation)
            {
                // At scaleSpeed 1 the scale-in lasts one second; at 2 it lasts half a second.
                _timer += Time.deltaTime * scaleSpeed;

                float scale = scaleCurve.Evaluate(_timer);
                transform.localScale = new Vector3(scale, scale, 1);

                if (_timer >= 1)
                {
                    SetupItems();
                }
            }
        }
        else if (_hiding)
        {
            // Scale out as hiding
            _timer += Time.deltaTime * scaleSpeed * 2f;
            // Hiding runs at twice scaleSpeed, so at speed 1 the bubble scales out in half a
            // second.
            if (_timer >= 1)
            {
                _hiding = false;
                // Clamping to 1 makes the last frame evaluate the curve at 0. Destroy takes effect
                // after this frame, so the scale below is still applied.
                _timer = 1f;
                Destroy(gameObject);
            }

            // Scale out property
            float scale = scaleCurve.Evaluate(1f - _timer);
            transform.localScale = new Vector3(scale, scale, 1);
        }
    }

    public void Btn1Selected()
    {
        item.btn1Delegate(_parentMenu);
    }

    public void Btn2Selected()
    {
        if (item.btn2Delegate != null)
        {
            item.btn2Delegate(_parentMenu);
        }
    }

    public void ReplayButtonSelected()
    {
        if (item == null || item.loadedVideo == null)
        {
            return;
        }

        // The replay tap reuses the first button's delegate and then logs the video address.
        if (item.btn1Delegate != null)
        {
            item.btn1Delegate(_parentMenu);
        }

        Debug.Log(item.loadedVideo.videoURL);
    }
}
