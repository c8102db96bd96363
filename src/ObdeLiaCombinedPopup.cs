/*
 * The combined event info popup: besides the Popup texts it shows the time left in the event and
 * a free-tickets container that is only shown while the free tickets are unclaimed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObdeLiaCombinedPopup : Popup
{
	[SerializeField]
	private Text _timerText;
	[SerializeField]
	private GameObject _ticketContainer;

	public void SetTimer(string time)
	{
		_timerText.text = time;
	}

	public void ToggleTicketContainer(bool visible)
	{
		_ticketContainer.SetActive(visible);
	}
}
