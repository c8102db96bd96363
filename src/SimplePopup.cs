/*
 * Scales a popup in from zero along appearAnimation over 0.6 s, and out along disappearAnimation
 * over 0.3 s. It deactivates the object when the close finishes. _direction is 1 while opening, -1
 * while closing and 0 when idle. Timing uses unscaled time, so it still runs when the time scale
 * is zero.
 */
using UnityEngine;

public class SimplePopup : MonoBehaviour {
  public AnimationCurve appearAnimation;
  public AnimationCurve disappearAnimation;
  
  private float _timer;
  private float _fullTime;
  private int _direction = 0;
  private float _fullScale;

  void Start () {
  }

  void Awake (){
    _direction = 1;
    // The authored X scale is stored as the full size before the object is collapsed to zero, and
    // the curve output multiplies it.
    _fullScale = transform.localScale.x;

    transform.localScale = Vector3.zero;
    _fullTime = 0.6f;
    _timer = _fullTime;
  }
  
  // Update is called once per frame
  void Update () {
    if (_timer > 0) {
      _timer -= Time.unscaledDeltaTime;
      if (_timer <= 0) {
        _timer = 0;
      }
      // animPos runs from 0 to 1; for example, 0.3 s into the 0.6 s opening gives 1 - 0.3/0.6 =
      // 0.5.
      var animPos = 1 - _timer/_fullTime;
      if (_direction > 0) {
        var scale = appearAnimation.Evaluate(animPos) * _fullScale;
        transform.localScale = new Vector3(scale, scale, 1);
      }else if (_direction < 0) {
        var scale = disappearAnimation.Evaluate(animPos) * _fullScale;
        transform.localScale = new Vector3(scale, scale, 1);
      }
      if (_timer <= 0) {
        if (_direction < 0) {
          this.gameObject.SetActive(false);
        }        
        _direction = 0;
      }
    }
  }

  public void ClosePopup (){
    // Ignored while an open or close is still running, so a close cannot cut into the appear
    // animation.
    if (_direction != 0) {
      return;
    }
    _direction = -1;
    _fullTime = 0.3f;
    _timer = _fullTime;
  }

  public void SportsCrossPromoSelected(){
    string campaign = "SportsSoccerPopupClick";

    // Records the campaign as seen in player data, then opens one of two links depending on
    // whether player 2 is AI.
    SingletonBase<PlayerDataManager>.Instance.PlayerData.seenGuideItems.Add(campaign);
    if (SingletonBase<MatchSettings>.Instance.p2AIOn){
      Application.OpenURL("https://app.appsflyer.com/com.pribevik.driveaheadsports?pid=DA_cross&c=kickoff_scr1P");
    }else{
      Application.OpenURL("https://app.appsflyer.com/com.pribevik.driveaheadsports?pid=DA_cross&c=kickoff_scr2P");
    }

    ClosePopup();
  }
}
