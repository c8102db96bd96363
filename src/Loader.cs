/*
 * Picks and attaches the scene controller for the current match at startup. Awake creates an empty
 * object under SCENE_MANAGER_NAME. Start lets an active mission override the chosen game mode,
 * adds the matching BaseScene subclass to that object, and copies this component's inspector-set
 * hit effect, slow-motion speed and round delay onto it.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{
    /// <summary>
    /// The created object takes this name, and since the field is public and static it can be
    /// changed before Awake runs.
    /// </summary>
    public static string SCENE_MANAGER_NAME = "SceneManager";

    public ParticleSystem helmetHitEffect;
    public float slowmotionSpeed;
    public GameObject victoryStarPrefab;
    public float newRoundDelay = 3f;
    private GameObject _sceneManager;

    private void Awake()
    {
        // The object is created in Awake, so it already exists when Start adds a scene component
        // to it.
        _sceneManager = new GameObject();
        _sceneManager.name = SCENE_MANAGER_NAME;
    }

    private void Start()
    {
        // A mission's game mode takes priority and is written back into MatchSettings, so later
        // readers of MatchSettings see the same mode.
        if (MissionManager.Instance.Mission != null)
        {
            MatchSettings.Instance.gameMode = MissionManager.Instance.Mission.GameMode;
        }
        
        switch (MatchSettings.Instance.gameMode)
        {
            case Utils.GameMode.Classic:
                _sceneManager.AddComponent<ClassicScene>();
                GameObject starPrefab = Instantiate(victoryStarPrefab, Vector3.zero, Quaternion.identity);
                break;
            case Utils.GameMode.Multiplayer:
                // Multiplayer splits again on the multiplayer mode: Football gets
                // MultiplayerFootballScene, and every other mode gets the plain MultiplayerScene.
                if (GameManager.Instance.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football)
                {
                    _sceneManager.AddComponent<MultiplayerFootballScene>();
                }
                else
                {
                    _sceneManager.AddComponent<MultiplayerScene>();
                }
                break;
            case Utils.GameMode.Koth:
                _sceneManager.AddComponent<KothScene>();
                break;
            case Utils.GameMode.Football:
                _sceneManager.AddComponent<FootballScene>();
                break;
            // RaidBoss reuses the KothScene controller.
            case Utils.GameMode.RaidBoss:
                _sceneManager.AddComponent<KothScene>();
                break;
            case Utils.GameMode.Battle:
                _sceneManager.AddComponent<BattleScene>();
	            GameObject battleStarPrefab = Instantiate(victoryStarPrefab, Vector3.zero, Quaternion.identity);
                break;
            case Utils.GameMode.TimeAttack:
                _sceneManager.AddComponent<TimeAttack.Mechanics.TimeAttackScene>();
                break;
            default:
                Debug.LogError("GameMode in main scene is not classic or koth or multiplayer");
                break;
        }

        // Whichever controller was added is fetched through its BaseScene base type, so these
        // three settings reach every mode.
        BaseScene baseScene = _sceneManager.GetComponent<BaseScene>();
        baseScene.helmetHitEffect = helmetHitEffect;
        baseScene.slowmotionSpeed = slowmotionSpeed;
        baseScene.newRoundDelay = newRoundDelay;
    }
}
