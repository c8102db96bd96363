/*
 * Runs the pre-match intro and the per-round top-bar and car reveals for a battle match. Enabling
 * the object subscribes to the static BaseScene events, fills in both players' names and trophy
 * counts, and starts the intro coroutine. That coroutine slides the team cars in, drives the top
 * bar, sets _introFinished and then calls StartGame on the scene script. Later game and round
 * events only fire top-bar triggers once that flag is set, so they do not fight the intro's own
 * animation. Round ends also reveal the game-over car rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZENBERA.Game
{
    public class BattleModeUI : MonoBehaviour
    {
        [Header("Intro")] 
        [SerializeField] private GameObject _intro;
        [SerializeField] private GameObject[] _blueCars;
        [SerializeField] private GameObject[] _redCars;
        [SerializeField] private GameObject _topBar;
        [SerializeField] private Text _playerName;
        [SerializeField] private Text _opponentName;
        [SerializeField] private Text _playerTrophies;
        [SerializeField] private Text _opponentTrophies;

        [Header("Game over")] 
        [SerializeField] private GameObject _blueCarsContainer;
        [SerializeField] private GameObject[] _gameOverBlueCars;
        [SerializeField] private GameObject _redCarsContainer;
        [SerializeField] private GameObject[] _gameOverRedCars;

        /// <summary>
        /// Taken from this object in Awake, so the Animator must sit on the same GameObject as this
        /// component.
        /// </summary>
        private Animator _topBarAnimator;
        private bool _introFinished;
        
        BaseScene _sceneScript = null;

        /// <summary>
        /// Looks up the scene manager object by name on first use and caches its BaseScene, so
        /// later calls skip the Find.
        /// </summary>
        BaseScene SceneScript
        {
            get
            {
                if (_sceneScript == null)
                {
                    _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
                }

                return _sceneScript;
            }
        }

        void Awake()
        {
            _topBarAnimator = GetComponent<Animator>();
        }

        void OnEnable()
        {
            // The events are static, so these handlers stay subscribed until OnDisable removes
            // them.
            BaseScene.PlayerScored += PlayerScored;
            BaseScene.GameStateChanged += GameStateChanged;
            
            SetPlayerNames();
            SetPlayerTrophies();

            // Each enable restarts the intro, which lets the same panel be reused for a later
            // match.
            _introFinished = false;
            StartCoroutine(RunIntroSequence());
        }

        private void OnDisable()
        {
            BaseScene.PlayerScored -= PlayerScored;
            BaseScene.GameStateChanged -= GameStateChanged;
        }

        IEnumerator RunIntroSequence()
        {
            // Hide cars (in case of a second match)
            HideIntroCars();
            
            _intro.SetActive(true);

            // All intro waits are realtime, so the sequence keeps running even if timeScale is 0.
            // The timeline is 1s before the top bar appears, then three blue/red pairs at 0.15s
            // and 0.3s (1.35s in all), then 2s of "run" before "hide".
            yield return new WaitForSecondsRealtime(1);
            
            _topBar.SetActive(true);

            int carsToShow = 3;
            for (int i = 0; i < carsToShow; i++)
            {
                ShowIntroCar(i, Utils.Team.Blue);
                yield return new WaitForSecondsRealtime(0.15f);
                ShowIntroCar(i, Utils.Team.Red);
                yield return new WaitForSecondsRealtime(0.3f);
            }
            
            _topBarAnimator.SetTrigger("run");

            // Wait until top bar goes past
            yield return new WaitForSecondsRealtime(2f);

            _topBarAnimator.SetTrigger("hide");

            _intro.SetActive(false);
            _introFinished = true;
            // StartGame is called only after _introFinished is set, so the GameStarted event it
            // may raise already sees the flag.
            SceneScript.StartGame();
        }

        private void HideIntroCars()
        {
            // Walks at most five slots and stops at the first null blue slot. This means each
            // array needs five entries unless a null comes first, and the red array must be at
            // least as long as the blue one up to that point.
            for (int i = 0; i < 5; i++)
            {
                if (_blueCars[i] == null)
                    return;
                
                _blueCars[i].SetActive(false);
                _redCars[i].SetActive(false);
            }
        }

        private void ShowIntroCar(int index, Utils.Team team)
        {
            StartCoroutine(TweenCar(index, team));
        }

        /// <summary>
        /// Sets the team's thumbnail on the car at this index and slides it into its placed
        /// position over 30 frames with ease-out.
        /// </summary>
        IEnumerator TweenCar(int index, Utils.Team team)
        {
            GameObject[] cars = new GameObject[1];
            List<int> toBeInstantiatedCars = new List<int>();
            int direction = 1;

            if (team == Utils.Team.Blue)
            {
                cars = _blueCars;
                // The car id lists come from MatchSettings and are indexed by the same slot index
                // as the intro car objects.
                toBeInstantiatedCars = SingletonBase<MatchSettings>.Instance.GetP1Cars();
            }
            else if (team == Utils.Team.Red)
            {
                cars = _redCars;
                direction = -1;
                toBeInstantiatedCars = SingletonBase<MatchSettings>.Instance.GetP2Cars();
            }

            GameObject car = cars[index];
            var thumb = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(toBeInstantiatedCars[index]);
            car.GetComponent<Image>().sprite = team == Utils.Team.Blue ? thumb.Thumb : thumb.ThumbRed;

            car.SetActive(true);
            Vector3 endPos = car.transform.position;
            // The placed position is the target. Blue starts 50 units against the car's right axis
            // and red starts 50 units along it, so the two teams slide in from opposite sides.
            Vector3 startPos = endPos - car.transform.right * 50 * direction;
            
            float duration = 30;
            for (int i = 0; i < duration; i++)
            {
                // Frames are counted, not time, so the slide speed depends on frame rate. The
                // value t*(2-t) is an ease-out: at i=15, t=0.5 and the eased value is 0.75.
                float t = 1f / duration * i;
                
                car.transform.position = Vector3.Lerp(startPos, endPos, t * (2 - t));
                yield return null;
            }

            car.transform.position = endPos;
        }

        private void GameStateChanged(GameStateEvent gameStateEvent)
        {
            switch (gameStateEvent)
            {
                case GameStateEvent.GameStarted:
                    GameStarted();
                    break;
                case GameStateEvent.GameEnded:
                    GameEnded();
                    break;
                case GameStateEvent.RoundStarted:
                    RoundStarted();
                    break;
                case GameStateEvent.RoundEnded:
                    RoundEnded();
                    break;
            }
        }

        private void SetPlayerNames()
        {
            _playerName.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.nickname;
            _opponentName.text = SingletonBase<MatchSettings>.Instance.opponentName;
        }

        private void SetPlayerTrophies()
        {
            _playerTrophies.text = SingletonBase<PlayerDataManager>.Instance.PlayerData.battleBadges.ToString();
            _opponentTrophies.text = SingletonBase<MatchSettings>.Instance.opponentPoints.ToString();
        }

        private void GameStarted()
        {
            // Before the intro finishes, RunIntroSequence owns the top-bar triggers. Resetting the
            // opposite trigger keeps a stale pending "run" from firing after "hide".
            if (_introFinished)
            {
                _topBarAnimator.ResetTrigger("run");
                _topBarAnimator.SetTrigger("hide");
            }
        }

        private void GameEnded()
        {
            if (_introFinished)
            {
                _topBarAnimator.ResetTrigger("hide");
                _topBarAnimator.SetTrigger("run");
            }
        }

        private void RoundStarted()
        {
            if (_introFinished)
            {
                _topBarAnimator.ResetTrigger("run");
                _topBarAnimator.SetTrigger("hide");
            }
            
            // Hides the previous round's game-over rows as a new round begins.
            _blueCarsContainer.SetActive(false);
            _redCarsContainer.SetActive(false);
        }

        private void RoundEnded()
        {
            if (_introFinished)
            {
                _topBarAnimator.ResetTrigger("hide");
                _topBarAnimator.SetTrigger("run");
            }

            // Reveals the cars even when the intro has not finished, because only the top-bar
            // triggers are guarded.
            StartCoroutine(GameOverAnimation());
        }

        private void PlayerScored(int player, int score, bool playerWon)
        {
            
        }

        /// <summary>
        /// The first yield delays the reveal by one frame. After that, both containers are shown
        /// with all five slots hidden, and then the first three pairs appear 0.3s apart in
        /// realtime.
        /// </summary>
        private IEnumerator GameOverAnimation()
        {
            yield return null;
            
            _blueCarsContainer.SetActive(true);
            _redCarsContainer.SetActive(true);

            for (int i = 0; i < 5; i++)
            {
                _gameOverBlueCars[i].SetActive(false);
                _gameOverRedCars[i].SetActive(false);
            }
            
            yield return new WaitForSecondsRealtime(0.3f);

            for (int i = 0; i < 3; i++)
            {
                _gameOverBlueCars[i].SetActive(true);
                _gameOverRedCars[i].SetActive(true);
                yield return new WaitForSecondsRealtime(0.3f);
            }
        }
    }
}
