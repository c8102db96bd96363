/*
 * On each enable, shows "+" followed by value times the reward multiplier, so 50 at ×2 reads
 * "+100".
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckGoldHelmet : MonoBehaviour {

    [SerializeField] private int value= 50;

    private void OnEnable()
    {
        GetComponent<Text>().text = "+" + value * SingletonBase<GameManager>.Instance.GetRewardMultiplier();
    }
}
