/*
 * Builds and queues a dialog listing a season's prizes. It reads the theme template's cars,
 * helmets and arenas, collects each one's thumbnail, localization key and display scale into
 * parallel arrays, and passes them to an InfoScrollDialog. The dialog is parented under the dialog
 * manager and queued there.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfoButtonActions : MonoBehaviour {

	public DAThemeTemplate themeTemplate;

	[SerializeField] GameObject dialogPrefab;

	/// <summary>
	/// The three loops append in a fixed order (cars, helmets, arenas), so index k in the sprite,
	/// key and scale lists always refers to the same item.
	/// </summary>
	public void SeasonInfo()
    {
		List<Sprite> spriteList = new List<Sprite>();
		List<string> locKeyList = new List<string>();
		List<Vector2> spriteScaleList = new List<Vector2>();

		List<int> cars = new List<int>();
		for (int i = 0; i < themeTemplate.contentCars.Length; i++) {
			// Template entries are cast to int to serve as content IDs for the resource manager
			// lookups.
			cars.Add((int)themeTemplate.contentCars[i]);
		}

		List<int> helmets = new List<int>();
		for (int i = 0; i < themeTemplate.contentHelmets.Length; i++) {
			helmets.Add((int)themeTemplate.contentHelmets[i]);
		}

		List<int> arenas = new List<int>();
		for (int i = 0; i < themeTemplate.contentArenas.Length; i++) {
			arenas.Add((int)themeTemplate.contentArenas[i]);
		}

		foreach(int carId in cars)
        {
			CarContentInfoScriptable carData = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carId);
			spriteList.Add(carData.Thumb);
			locKeyList.Add(carData.LocalizationKey);
			// Car thumbnails use scale 2, while helmets and arenas use 2.5.
			spriteScaleList.Add(new Vector2(2f, 2f));
		}

		foreach(int helmetId in helmets)
		{
			HelmetContentInfoScriptable helmetData = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetId);
			spriteList.Add(helmetData.Thumb);
			locKeyList.Add(helmetData.LocalizationKey);
			spriteScaleList.Add(new Vector2(2.5f, 2.5f));
		}

		foreach (int arenaId in arenas)
		{
			ArenaContentInfoScriptable arenaData = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaId);
			spriteList.Add(arenaData.Thumb);
			locKeyList.Add(arenaData.LocalizationKey);
			spriteScaleList.Add(new Vector2(2.5f, 2.5f));
		}

		GameObject go = Instantiate(dialogPrefab.gameObject);
		InfoScrollDialog info = go.GetComponent<InfoScrollDialog>();

		info.SetUp(
			spriteList.ToArray(),
			locKeyList.ToArray(),
			spriteScaleList.ToArray(),
			new string[spriteScaleList.Count],
			"x_chance_to_win_y_items",
			true,
			true,
			new[] { "5", LocalizationManager.Instance.GetString("chinese_new_year") }
		);

		// Parenting with worldPositionStays false and resetting the scale to 1 keeps the dialog's
		// prefab size under the manager.
		info.transform.SetParent(SingletonBase<DADialogManager>.Instance.transform, false);
		info.transform.localScale = new Vector3(1f, 1f, 1f);

		SingletonBase<DADialogManager>.Instance.QueueDialogue(info);
	}

}
