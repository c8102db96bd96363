/*
 * A full-screen item picker reached through a static instance. Show reveals the list and its
 * blocking Image, applies a filter, and optionally hides the filter controls. Picking an item runs
 * the caller's callback and closes the overlay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ZENBERA.Menu
{
	public class ItemListOverlay : MonoBehaviour
	{
		private void Awake()
		{
			// The last overlay to wake becomes the one Show uses. Show fails if no overlay has
			// woken yet.
			ItemListOverlay._instance = this;
		}

		public static void Show(ContentItemList.ListFilter filter, Action<ContentInfoScriptable> callback, bool hideFilters = false)
		{
			foreach (GameObject gameObject in ItemListOverlay._instance._filteringElemets)
			{
				// Filter controls are toggled on every call, so a later Show without hideFilters
				// brings them back.
				gameObject.SetActive(!hideFilters);
			}
			ItemListOverlay._instance._container.gameObject.SetActive(true);
			ItemListOverlay._instance._contentItemList.Filter = filter;
			ItemListOverlay._instance.GetComponent<Image>().enabled = true;
			// Replaces any earlier callback. The callback runs before the overlay closes.
			ItemListOverlay._instance._contentItemList.SetSelectionCallback(delegate(ContentInfoScriptable item)
			{
				callback(item);
				ItemListOverlay._instance._container.gameObject.SetActive(false);
				ItemListOverlay._instance.GetComponent<Image>().enabled = false;
			});
		}

		public void Hide()
		{
			this._container.gameObject.SetActive(false);
			// Acts on the static instance's Image, not necessarily this object's own.
			ItemListOverlay._instance.GetComponent<Image>().enabled = false;
		}

		[Header("References")]
		[SerializeField]
		private GameObject _container;

		[SerializeField]
		private ContentItemList _contentItemList;

		[SerializeField]
		private GameObject[] _filteringElemets;

		private static ItemListOverlay _instance;
	}
}
