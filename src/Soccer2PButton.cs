/*
 * Sets up a two-player soccer event: turns off both AI flags, picks EventSoccer mode and moves the
 * parent MenuHandler to car selection.
 */
using UnityEngine;

public class Soccer2PButton : MonoBehaviour 
{
  
  public void OnClickButton() 
  {
    SingletonBase<MatchSettings>.Instance.p1AIOn = false;
    SingletonBase<MatchSettings>.Instance.p2AIOn = false;
    SingletonBase<GameManager>.Instance.selectedGameMode = Utils.GameMode.EventSoccer;
    GetComponentInParent<MenuHandler>().TransitionToNextScreen(Utils.Menus.CarSelection);
  }

}
