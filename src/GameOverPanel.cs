/*
 * Game-over panel whose back, retry and setup buttons forward to the parent GameUI. OnEnable picks
 * the visible buttons from match mode and mission state and subscribes to the opponent's rematch
 * signal. OnDisable hides the parts and moves the button panel's anchors one parent height down,
 * so every enable starts from that layout. Back first ends any active network session.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GameOverPanel : MonoBehaviour
{
    public GameObject buttonSetupObj;
    public GameObject buttonBackObj;
    public GameObject buttonPanelObj;
    public GameObject shineObj;
    public Text infoText;

    /// <summary>
    /// Static, so it is shared by all instances and survives scene loads. Each online multiplayer
    /// enable cycles it 1, 2, 1, 2: from 2 it resets to 0, then increments to 1.
    /// </summary>
    static int adCounter = 2;

    private void Awake()
    {
        shineObj.SetActive(false);
        buttonPanelObj.SetActive(false);
    }

    private void OnEnable()
    {
        Multiplayer.OpponentReady += new Multiplayer.OpponentReadyEventHandler(OpponentReady);

        // Singletons are null-checked here because the panel can be enabled when the singletons do
        // not exist.
        if (SingletonBase<MatchSettings>.Instance != null)
        {
            if (SingletonBase<MatchSettings>.Instance.gameMode == Utils.GameMode.Multiplayer)
            {
                buttonSetupObj.SetActive(false);

                if (SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Normal)
                {
                    if (adCounter >= 2)
                    {
                        adCounter = 0;
                    }
                    adCounter++;
                }
            }
        }

        if (SingletonBase<MissionManager>.Instance != null)
        {
            // Runs when there is no mission or it is not complete; a completed mission leaves the
            // button panel inactive from Awake or OnDisable.
            if (!(SingletonBase<MissionManager>.Instance.Mission != null && SingletonBase<MissionManager>.Instance.IsCurrentlyComplete()))
            {
                // Hides the whole button panel when the current mission is the raid boss mission
                // for the current stage.
                if(SingletonBase<MissionManager>.Instance.Mission != null &&
                    SingletonBase<PlayerDataManager>.Instance.RaidBossInfo != null &&
                        SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.RaidBossMissionIds != null &&
                            SingletonBase<MissionManager>.Instance.Mission.MissionID == SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.RaidBossMissionIds[SingletonBase<PlayerDataManager>.Instance.RaidBossInfo.stage])
                {
                    buttonPanelObj.SetActive(false);
                }
                else
                {
                    buttonPanelObj.SetActive(true);
                    
                }
                // Found by child name: if "Setup" is renamed, Find returns null and .gameObject
                // throws. The setup button is hidden whenever any mission is running.
                GameObject setupButton = buttonPanelObj.transform.Find("Setup").gameObject;
                if (SingletonBase<MissionManager>.Instance.Mission != null)
                {
                    setupButton.SetActive(false);
                }
            }
        }

        // Cleared on each enable so an earlier rematch message does not carry over.
        infoText.text = string.Empty;
    }

    private System.Collections.IEnumerator ShowInterstitialDelayed(float delay, string from)
    {
        yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(delay));

        if (SingletonBase<ResourceManagerMono>.Instance.IsAdsEnabled())
        {
        }
    }

    private void OnDisable()
    {
        Multiplayer.OpponentReady -= OpponentReady;

        shineObj.SetActive(false);
        buttonPanelObj.SetActive(false);
        // Anchors from (0,-1) to (1,0) place the panel one full parent height below its normal
        // area.
        RectTransform rectTransform = buttonPanelObj.GetComponent<RectTransform>();
        rectTransform.anchorMin = new Vector2(0, -1);
        rectTransform.anchorMax = new Vector2(1, 0);
    }

    public void OnClickBack()
    {
        // Host and client both mark the disconnect as their own and notify the opponent. The stop
        // is scheduled 0.5 s after that call rather than made at once. GameUI.OnClickBack runs in
        // every case, offline too.
        if (NetworkServer.active)
        {
            MyNetworkManager.disconnectionInfo.disconnectedMyself = true;
            SingletonBase<GameManager>.Instance.multiplayerSettings.player.CallRpcOpponentLeft(true);
            NetworkManager.singleton.Invoke("StopHost", 0.5f);
        }
        else if (NetworkClient.active)
        {
            MyNetworkManager.disconnectionInfo.disconnectedMyself = true;
            SingletonBase<GameManager>.Instance.multiplayerSettings.player.CallCmdOpponentLeft(true);
            NetworkManager.singleton.Invoke("StopClient", 0.5f);
        }

        GetComponentInParent<GameUI>().OnClickBack();
    }

    public void OnClickRetry()
    {
        GetComponentInParent<GameUI>().OnClickRetry();
    }

    public void OnClickSetup()
    {
        GetComponentInParent<GameUI>().OnClickSetup();
    }

    /// <summary>
    /// Raised through Multiplayer.OpponentReady while the panel is enabled; it only changes the
    /// info text.
    /// </summary>
    private void OpponentReady()
    {
        infoText.text = SingletonBase<LocalizationManager>.Instance.GetString("opponent_wants_rematch");
    }
}
