/*
 * One content tab of the debug panel: Reload rebuilds it with a toggle button for every car,
 * helmet or arena in the content data, each showing whether the player owns it.
 */
using QuameLio;
using UnityEngine;
using Utils;

public class DebugToolsScrollView : MonoBehaviour
{
	public ItemType itemType;
	public DebugToolsContentButton buttonPrefab;
	public Transform content;

	public void Reload()
	{
		foreach (Transform child in content)
		{
			Destroy(child.gameObject);
		}
		ResourceManagerMono resources = SingletonBase<ResourceManagerMono>.Instance;
		ContentInfoScriptable[] infos = itemType == ItemType.Car ? resources.CarContentInfoArray
			: itemType == ItemType.Helmet ? resources.HelmetContentInfoArray
			: resources.ArenaContentInfoArray;
		foreach (ContentInfoScriptable info in infos)
		{
			Instantiate(buttonPrefab, content).InitContentButton(info, itemType);
		}
	}
}
