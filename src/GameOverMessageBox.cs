/*
 * Fills the headline and body texts and activates its own object; nothing here hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverMessageBox : MonoBehaviour
{
    [SerializeField]
    private Text _headline;

    [SerializeField]
    private Text _messageBody;

    public void Show(string headline, string messageBody)
    {
        _headline.text = headline;
        _messageBody.text = messageBody;
        gameObject.SetActive(true);
    }
}
