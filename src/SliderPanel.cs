/*
 * Slides end-of-round result bars into place with delayed, cancellable animations and hides them
 * when a new round starts. Start derives vertical anchor positions from the canvas height and
 * enables the replay button only when video recording is supported. Callers queue SlideAction
 * instances through RunSlideAction, which tracks each one and runs it as a coroutine on this
 * component. On RoundStarted, HideBars cancels the actions still in their delay and deactivates
 * all six bars.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class SliderPanel : MonoBehaviour 
{
    public GameObject canvasObj;
    public Slider winPrizesBar;
    public Slider watchAdBar;
    public Slider viewReplayBar;
    public Slider scoreBar;
    public Slider missionCompleteBar;
    public Slider buyFromStoreBar;
    private Slider[] bars;
    
    public Button watchAdButton;
    public Image watchAdImage;
    public Sprite watchAdImageDisabled;
    public Sprite watchAdImageEnabled;
    public Button viewReplayButton;

    private List<SlideAction> actions;

    /// <summary>
    /// Trigger names that SlideAction passes unchanged to Animator.SetTrigger, so they must match
    /// trigger parameters on each bar's Animator.
    /// </summary>
    public class Animations
    {
        public static string slideInFromLeft = "SlideInFromLeft";
        public static string slideInFromRight = "SlideInFromRight";
    }

    private void Awake()
    {
        // Awake runs before Start, and the HideBars call in Start iterates this list.
        actions = new List<SlideAction>(3);
        bars = new Slider[] {viewReplayBar, winPrizesBar, scoreBar, watchAdBar, missionCompleteBar, buyFromStoreBar };
    }

    void Start () 
    {

        //// view replay button state
        if(SingletonBase<GameManager>.Instance.VideoRecordingManager != null && SingletonBase<GameManager>.Instance.VideoRecordingManager.videoRecorder != null && SingletonBase<GameManager>.Instance.VideoRecordingManager.videoRecorder.IsSupported())
        {
            viewReplayButton.interactable = true;
        } else {
            viewReplayButton.interactable = false;
        }

        float canvasHeight = canvasObj.GetComponent<RectTransform>().sizeDelta.y;

        // For a canvas 1000 units tall: posY1 is 300, posY5 is 900 and yGap is 300. That gives
        // position1 300, position3 600, position5 900, position2 450, position4 750, and
        // position0 300 - 150*1.5 = 75.
        float posY1 = canvasHeight * 0.3f;
        float posY5 = canvasHeight * 0.9f;
        float yGap = (posY5-posY1) / 2.0f;

        position1 = new Vector2(0.0f, posY1);
        position3 = new Vector2(0.0f, posY1 + yGap);
        position5 = new Vector2(0.0f, posY1 + yGap*2.0f);
        position2 = position1 + (position3 - position1) / 2.0f;
        position4 = position3 + (position5 - position3) / 2.0f;

        position0 = new Vector2(0.0f, posY1 - (position2.y-position1.y)*1.5f);

        HideBars();
    }

    void OnEnable() {
        // Paired with the removal in OnDisable so a disabled or destroyed panel stops receiving
        // state events.
        BaseScene.GameStateChanged += GameStateChanged;
    }

    void OnDisable() {
        BaseScene.GameStateChanged -= GameStateChanged;
    }

    public void RunSlideAction(SliderPanel.SlideAction slideAction)
    {
        actions.Add(slideAction);
        StartCoroutine(slideAction.Run());
    }

    private void HideBars()
    {        
        // Actions that have already started are left to finish; cancelling only stops those still
        // waiting out their delay.
        foreach(SlideAction slideAction in actions)
        {
            if (!slideAction.HasStarted)
            {
                slideAction.Cancel();
            }
        }
        actions.Clear();

        winPrizesBar.gameObject.SetActive(false);
        watchAdBar.gameObject.SetActive(false);
        viewReplayBar.gameObject.SetActive(false);
        scoreBar.gameObject.SetActive(false);
        missionCompleteBar.gameObject.SetActive(false);
        buyFromStoreBar.gameObject.SetActive(false);
    }

    private void GameStateChanged(GameStateEvent gameStateEvent)
    {
        switch(gameStateEvent)
        {
            case GameStateEvent.RoundStarted:
                 HideBars();
                break;
            case GameStateEvent.RoundEnded:
                break;
            case GameStateEvent.GameStarted:
                break;
            case GameStateEvent.GameEnded:
                break;
        }
    }

    public partial class SlideAction
    {
        private GameObject target;
        private string animation;
        private float delay;
        public bool HasStarted { get; private set; }
        /// <summary>
        /// Read only once, right after the delay, so Cancel has no effect once the bar has
        /// appeared.
        /// </summary>
        private bool canceled;

        public SlideAction(Slider target, string animation, float delay, Vector3 position)
        {            
            this.target = target.gameObject;
            this.animation = animation;
            this.delay = delay;
            this.position = position;
            HasStarted = false;
            canceled = false;
        }

        public void Cancel()
        {
            canceled = true;
        }

        /// <summary>
        /// The bar is activated and placed with alpha 0. The Animator trigger fires after the end
        /// of the frame, and alpha returns to 1 one frame later, so the bar is not seen at its
        /// target position before the slide animation takes over. The target needs CanvasGroup,
        /// RectTransform and Animator components.
        /// </summary>
        public IEnumerator Run()
        {            
            yield return new WaitForSeconds(delay);
            if (!canceled)
            {
                HasStarted = true;
                var canvasGroup = target.GetComponent<CanvasGroup>();
                target.SetActive(true);
                target.GetComponent<RectTransform>().anchoredPosition = position;
                canvasGroup.alpha = 0.0f;

                yield return new WaitForEndOfFrame();
                
                target.GetComponent<Animator>().SetTrigger(animation);
                yield return 0;                
                canvasGroup.alpha = 1.0f;
            }            
        }
    }
}
