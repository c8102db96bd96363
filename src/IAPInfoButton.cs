/*
 * Opens an InfoScrollDialog that lists a pack's contents. Each method gets a dialog from
 * DADialogManager and builds three parallel arrays of equal length: thumbnails, names, and a 2x
 * image scale for each entry. It then calls SetUp with the "package_contains" description and
 * double rows on, and queues the dialog. ShowInfo takes its entries from arrays set on the
 * component in the inspector. The other methods look up fixed car, helmet and arena ids through
 * ResourceManagerMono, and their replacement arrays are all null, so SetUp takes the plain
 * GetString path for every name.
 */
using UnityEngine;

public partial class IAPInfoButton : MonoBehaviour
{
	/// <summary>
	/// SetUp reads ContentSprites, SpriteNames, ImageScales (when not null) and ReplacementStrings
	/// index for index, so the others need at least as many entries as ContentSprites. The code
	/// below also needs at least two sprites and four names.
	/// </summary>
	public void ShowInfo()
	{
		// For the CountryCodes.CN region, entry 1 is swapped for the alternative sprite and name
		// only while both still match the expected values. The swap writes into the component's
		// own arrays, so on later calls the check fails and the swap is not repeated. A button set
		// up with different content in slot 1 is left alone.
		if (SingletonBase<GameManager>.Instance.PlayerRegion == CountryCodes.CN && this.ContentSprites[1].name == "monster_blue_built" && this.SpriteNames[1] == "monster_truck")
		{
			this.ContentSprites[1] = this.chinaAlternativeSprite;
			this.SpriteNames[1] = this.chinaAlternativeSpriteName;
		}
		// Entry 3's name is rebuilt on every call as "{0} " followed by the localized "coins"
		// word. SetUp passes it, together with ReplacementStrings[3], to GetFormattedString when
		// that replacement entry is non-empty.
		this.SpriteNames[3] = "{0} " + SingletonBase<LocalizationManager>.Instance.GetString("coins");
		// The dialog is created, then filled by SetUp, and only then queued, so its elements,
		// width and description are in place before it is handed to the queue.
		InfoScrollDialog infoScrollDialog = (InfoScrollDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
		// The two true arguments turn on the info symbol and the double-row layout. Null
		// descriptionReplacements makes SetUp look up the description with GetString rather than
		// format it.
		infoScrollDialog.SetUp(this.ContentSprites, this.SpriteNames, this.ImageScales, this.ReplacementStrings, this.BubbleDescription, true, true, null);
		SingletonBase<DADialogManager>.Instance.QueueDialogue(infoScrollDialog);
	}

	/// <summary>
	/// Lists three arenas only. Here the names keep the raw LocalizationKey, which SetUp turns into
	/// text through GetString. With three entries, SetUp also turns off horizontal scrolling and
	/// pads the row on the left.
	/// </summary>
	public void ShowInfoSpectacleArenas()
	{
		InfoScrollDialog infoScrollDialog = (InfoScrollDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
		// Entries appear in the order of this array, not in id order.
		int[] arenaIds = new int[]
		{
			0x98,
			0x99,
			0x97
		};
		Sprite[] sprites = new Sprite[arenaIds.Length];
		string[] names = new string[arenaIds.Length];
		Vector2[] scales = new Vector2[arenaIds.Length];
		for (int i = 0; i < arenaIds.Length; i++)
		{
			ArenaContentInfoScriptable arenaContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaIds[i]);
			sprites[i] = arenaContentInfo.Thumb;
			names[i] = arenaContentInfo.LocalizationKey;
			// Every thumbnail is drawn at twice its size; this class uses the same 2x scale for
			// every entry.
			scales[i] = new Vector2(2f, 2f);
		}
		// A fresh string array holds only nulls, so no entry gets a replacement value.
		infoScrollDialog.SetUp(sprites, names, scales, new string[arenaIds.Length], "package_contains", true, true, null);
		SingletonBase<DADialogManager>.Instance.QueueDialogue(infoScrollDialog);
	}

	/// <summary>
	/// Lists three cars followed by one helmet.
	/// </summary>
	public void ShowInfoSnowballFight()
	{
		InfoScrollDialog infoScrollDialog = (InfoScrollDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
		int[] carIds = new int[]
		{
			0xB9,
			0x56,
			0xB3
		};
		// The arrays get one slot more than carIds so the helmet can take the last one: the cars
		// fill 0 to 2 and the helmet fills slot 3 (sprites.Length - 1).
		Sprite[] sprites = new Sprite[carIds.Length + 1];
		string[] names = new string[carIds.Length + 1];
		Vector2[] scales = new Vector2[carIds.Length + 1];
		for (int i = 0; i < carIds.Length; i++)
		{
			CarContentInfoScriptable carContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIds[i]);
			Debug.Log(carContentInfo.NameKey);
			sprites[i] = carContentInfo.Thumb;
			// Names are turned into display text with GetString here, before the arrays are passed
			// to SetUp.
			names[i] = SingletonBase<LocalizationManager>.Instance.GetString(carContentInfo.LocalizationKey);
			scales[i] = new Vector2(2f, 2f);
		}
		HelmetContentInfoScriptable helmetContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(0xA0);
		sprites[sprites.Length - 1] = helmetContentInfo.Thumb;
		names[names.Length - 1] = SingletonBase<LocalizationManager>.Instance.GetString(helmetContentInfo.LocalizationKey);
		scales[scales.Length - 1] = new Vector2(2f, 2f);
		infoScrollDialog.SetUp(sprites, names, scales, new string[carIds.Length + 1], "package_contains", true, true, null);
		SingletonBase<DADialogManager>.Instance.QueueDialogue(infoScrollDialog);
	}

	/// <summary>
	/// Builds a fixed three-entry list without loops: the helmet in slot 0, the car in slot 1 and
	/// the arena in slot 2. Changing the contents means keeping the size 3 of all four arrays,
	/// including the replacement array passed to SetUp, in step with the slots written.
	/// </summary>
	public void ShowInfoStayFrosty()
	{
		InfoScrollDialog infoScrollDialog = (InfoScrollDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
		Sprite[] sprites = new Sprite[3];
		string[] names = new string[3];
		Vector2[] scales = new Vector2[3];
		HelmetContentInfoScriptable helmetContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(0x75);
		sprites[0] = helmetContentInfo.Thumb;
		names[0] = SingletonBase<LocalizationManager>.Instance.GetString(helmetContentInfo.LocalizationKey);
		scales[0] = new Vector2(2f, 2f);
		CarContentInfoScriptable carContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(0xB4);
		sprites[1] = carContentInfo.Thumb;
		names[1] = SingletonBase<LocalizationManager>.Instance.GetString(carContentInfo.LocalizationKey);
		scales[1] = new Vector2(2f, 2f);
		ArenaContentInfoScriptable arenaContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(0xA0);
		sprites[2] = arenaContentInfo.Thumb;
		names[2] = SingletonBase<LocalizationManager>.Instance.GetString(arenaContentInfo.LocalizationKey);
		scales[2] = new Vector2(2f, 2f);
		infoScrollDialog.SetUp(sprites, names, scales, new string[3], "package_contains", true, true, null);
		SingletonBase<DADialogManager>.Instance.QueueDialogue(infoScrollDialog);
	}

	/// <summary>
	/// Orders entries as cars, then one arena, then helmets. count adds 1 for the arena: 3 cars + 3
	/// helmets + 1 = 7 slots. Cars take 0 to 2, the arena takes 3 (carIds.Length) and helmets take
	/// 4 to 6.
	/// </summary>
	public void ShowInfoTheRevolution()
	{
		InfoScrollDialog infoScrollDialog = (InfoScrollDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
		int[] carIds = new int[]
		{
			178,
			177,
			188
		};
		int[] helmetIds = new int[]
		{
			157,
			61,
			155
		};
		int count = carIds.Length + helmetIds.Length + 1;
		Sprite[] sprites = new Sprite[count];
		string[] names = new string[count];
		Vector2[] scales = new Vector2[count];
		for (int i = 0; i < carIds.Length; i++)
		{
			CarContentInfoScriptable carContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIds[i]);
			sprites[i] = carContentInfo.Thumb;
			names[i] = SingletonBase<LocalizationManager>.Instance.GetString(carContentInfo.LocalizationKey);
			scales[i] = new Vector2(2f, 2f);
		}
		ArenaContentInfoScriptable arenaContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(0x9A);
		sprites[carIds.Length] = arenaContentInfo.Thumb;
		names[carIds.Length] = SingletonBase<LocalizationManager>.Instance.GetString(arenaContentInfo.LocalizationKey);
		scales[carIds.Length] = new Vector2(2f, 2f);
		// helmetIndex walks helmetIds from 0 while j walks the slots after the arena, so the loop
		// reads exactly helmetIds.Length ids as long as count is sized as above.
		int helmetIndex = 0;
		for (int j = carIds.Length + 1; j < count; j++)
		{
			HelmetContentInfoScriptable helmetContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetIds[helmetIndex]);
			sprites[j] = helmetContentInfo.Thumb;
			names[j] = SingletonBase<LocalizationManager>.Instance.GetString(helmetContentInfo.LocalizationKey);
			scales[j] = new Vector2(2f, 2f);
			helmetIndex++;
		}
		infoScrollDialog.SetUp(sprites, names, scales, new string[count], "package_contains", true, true, null);
		SingletonBase<DADialogManager>.Instance.QueueDialogue(infoScrollDialog);
	}

	/// <summary>
	/// Same car, arena, helmet layout as ShowInfoTheRevolution, with two helmets: 3 + 2 + 1 = 6
	/// slots, the arena at 3 and helmets at 4 and 5.
	/// </summary>
	public void ShowInfoDinoPack()
	{
		InfoScrollDialog infoScrollDialog = (InfoScrollDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
		int[] carIds = new int[]
		{
			110,
			108,
			113
		};
		int[] helmetIds = new int[]
		{
			85,
			83
		};
		int count = carIds.Length + helmetIds.Length + 1;
		Sprite[] sprites = new Sprite[count];
		string[] names = new string[count];
		Vector2[] scales = new Vector2[count];
		for (int i = 0; i < carIds.Length; i++)
		{
			// Lookups are held as ContentInfoScriptable because only Thumb and LocalizationKey are
			// read.
			ContentInfoScriptable carContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIds[i]);
			sprites[i] = carContentInfo.Thumb;
			names[i] = SingletonBase<LocalizationManager>.Instance.GetString(carContentInfo.LocalizationKey);
			scales[i] = new Vector2(2f, 2f);
		}
		ContentInfoScriptable arenaContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(0x54);
		sprites[carIds.Length] = arenaContentInfo.Thumb;
		names[carIds.Length] = SingletonBase<LocalizationManager>.Instance.GetString(arenaContentInfo.LocalizationKey);
		scales[carIds.Length] = new Vector2(2f, 2f);
		int helmetIndex = 0;
		for (int j = carIds.Length + 1; j < count; j++)
		{
			ContentInfoScriptable helmetContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetIds[helmetIndex]);
			sprites[j] = helmetContentInfo.Thumb;
			names[j] = SingletonBase<LocalizationManager>.Instance.GetString(helmetContentInfo.LocalizationKey);
			scales[j] = new Vector2(2f, 2f);
			helmetIndex++;
		}
		infoScrollDialog.SetUp(sprites, names, scales, new string[count], "package_contains", true, true, null);
		SingletonBase<DADialogManager>.Instance.QueueDialogue(infoScrollDialog);
	}

	/// <summary>
	/// Same layout as ShowInfoTheRevolution with its own ids: 7 slots, with cars at 0 to 2, the
	/// arena at 3 and helmets at 4 to 6.
	/// </summary>
	public void ShowInfoRobotsPack()
	{
		InfoScrollDialog infoScrollDialog = (InfoScrollDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
		int[] carIds = new int[]
		{
			125,
			116,
			124
		};
		int[] helmetIds = new int[]
		{
			19,
			104,
			112
		};
		int count = carIds.Length + helmetIds.Length + 1;
		Sprite[] sprites = new Sprite[count];
		string[] names = new string[count];
		Vector2[] scales = new Vector2[count];
		for (int i = 0; i < carIds.Length; i++)
		{
			ContentInfoScriptable carContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIds[i]);
			sprites[i] = carContentInfo.Thumb;
			names[i] = SingletonBase<LocalizationManager>.Instance.GetString(carContentInfo.LocalizationKey);
			scales[i] = new Vector2(2f, 2f);
		}
		ContentInfoScriptable arenaContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(0x68);
		sprites[carIds.Length] = arenaContentInfo.Thumb;
		names[carIds.Length] = SingletonBase<LocalizationManager>.Instance.GetString(arenaContentInfo.LocalizationKey);
		scales[carIds.Length] = new Vector2(2f, 2f);
		int helmetIndex = 0;
		for (int j = carIds.Length + 1; j < count; j++)
		{
			ContentInfoScriptable helmetContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetIds[helmetIndex]);
			sprites[j] = helmetContentInfo.Thumb;
			names[j] = SingletonBase<LocalizationManager>.Instance.GetString(helmetContentInfo.LocalizationKey);
			scales[j] = new Vector2(2f, 2f);
			helmetIndex++;
		}
		infoScrollDialog.SetUp(sprites, names, scales, new string[count], "package_contains", true, true, null);
		SingletonBase<DADialogManager>.Instance.QueueDialogue(infoScrollDialog);
	}

	/// <summary>
	/// Five cars and two helmets around one arena: count is 5 + 2 + 1 = 8. The arena lands at index
	/// 5 (carIds.Length) and the helmets at 6 and 7.
	/// </summary>
	public void ShowInfoWarfarePack()
	{
		InfoScrollDialog infoScrollDialog = (InfoScrollDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
		int[] carIds = new int[]
		{
			4,
			0x36,
			0x39,
			0x35,
			0x3C
		};
		int[] helmetIds = new int[]
		{
			0x2A,
			10
		};
		int count = carIds.Length + helmetIds.Length + 1;
		Sprite[] sprites = new Sprite[count];
		string[] names = new string[count];
		Vector2[] scales = new Vector2[count];
		for (int i = 0; i < carIds.Length; i++)
		{
			ContentInfoScriptable carContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIds[i]);
			sprites[i] = carContentInfo.Thumb;
			names[i] = SingletonBase<LocalizationManager>.Instance.GetString(carContentInfo.LocalizationKey);
			scales[i] = new Vector2(2f, 2f);
		}
		ContentInfoScriptable arenaContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(0x2D);
		sprites[carIds.Length] = arenaContentInfo.Thumb;
		names[carIds.Length] = SingletonBase<LocalizationManager>.Instance.GetString(arenaContentInfo.LocalizationKey);
		scales[carIds.Length] = new Vector2(2f, 2f);
		int helmetIndex = 0;
		for (int j = carIds.Length + 1; j < count; j++)
		{
			ContentInfoScriptable helmetContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetIds[helmetIndex]);
			sprites[j] = helmetContentInfo.Thumb;
			names[j] = SingletonBase<LocalizationManager>.Instance.GetString(helmetContentInfo.LocalizationKey);
			scales[j] = new Vector2(2f, 2f);
			helmetIndex++;
		}
		infoScrollDialog.SetUp(sprites, names, scales, new string[count], "package_contains", true, true, null);
		SingletonBase<DADialogManager>.Instance.QueueDialogue(infoScrollDialog);
	}

	/// <summary>
	/// Orders entries as cars, then helmets, then arenas, with the arenas held in an array so a
	/// pack can list several. The three loops share one running index, so each group starts right
	/// after the previous one: cars take 0 to 2, helmets 3 to 5 and the arena 6.
	/// </summary>
	public void ShowInfoGuardiansPack()
	{
		InfoScrollDialog infoScrollDialog = (InfoScrollDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
		int[] carIds = new int[]
		{
			195,
			144,
			145
		};
		int[] helmetIds = new int[]
		{
			126,
			127,
			129
		};
		int[] arenaIds = new int[]
		{
			117
		};
		int count = carIds.Length + helmetIds.Length + arenaIds.Length;
		Sprite[] sprites = new Sprite[count];
		string[] names = new string[count];
		Vector2[] scales = new Vector2[count];
		// index is never reset between the loops, and after the last loop it equals count, so
		// every slot is written exactly once.
		int index = 0;
		for (int i = 0; i < carIds.Length; i++)
		{
			ContentInfoScriptable carContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIds[i]);
			sprites[index] = carContentInfo.Thumb;
			names[index] = SingletonBase<LocalizationManager>.Instance.GetString(carContentInfo.LocalizationKey);
			scales[index] = new Vector2(2f, 2f);
			index++;
		}
		for (int j = 0; j < helmetIds.Length; j++)
		{
			ContentInfoScriptable helmetContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetIds[j]);
			sprites[index] = helmetContentInfo.Thumb;
			names[index] = SingletonBase<LocalizationManager>.Instance.GetString(helmetContentInfo.LocalizationKey);
			scales[index] = new Vector2(2f, 2f);
			index++;
		}
		for (int k = 0; k < arenaIds.Length; k++)
		{
			ContentInfoScriptable arenaContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaIds[k]);
			sprites[index] = arenaContentInfo.Thumb;
			names[index] = SingletonBase<LocalizationManager>.Instance.GetString(arenaContentInfo.LocalizationKey);
			scales[index] = new Vector2(2f, 2f);
			index++;
		}
		infoScrollDialog.SetUp(sprites, names, scales, new string[count], "package_contains", true, true, null);
		SingletonBase<DADialogManager>.Instance.QueueDialogue(infoScrollDialog);
	}

	/// <summary>
	/// Same cars, helmets, arenas order with a shared index: 3 + 1 + 1 = 5 slots, with the helmet
	/// at 3 and the arena at 4.
	/// </summary>
	public void ShowInfoDragonsPack()
	{
		InfoScrollDialog infoScrollDialog = (InfoScrollDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
		int[] carIds = new int[]
		{
			143,
			196,
			197
		};
		int[] helmetIds = new int[]
		{
			123
		};
		int[] arenaIds = new int[]
		{
			122
		};
		int count = carIds.Length + helmetIds.Length + arenaIds.Length;
		Sprite[] sprites = new Sprite[count];
		string[] names = new string[count];
		Vector2[] scales = new Vector2[count];
		int index = 0;
		for (int i = 0; i < carIds.Length; i++)
		{
			ContentInfoScriptable carContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIds[i]);
			sprites[index] = carContentInfo.Thumb;
			names[index] = SingletonBase<LocalizationManager>.Instance.GetString(carContentInfo.LocalizationKey);
			scales[index] = new Vector2(2f, 2f);
			index++;
		}
		for (int j = 0; j < helmetIds.Length; j++)
		{
			ContentInfoScriptable helmetContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetIds[j]);
			sprites[index] = helmetContentInfo.Thumb;
			names[index] = SingletonBase<LocalizationManager>.Instance.GetString(helmetContentInfo.LocalizationKey);
			scales[index] = new Vector2(2f, 2f);
			index++;
		}
		for (int k = 0; k < arenaIds.Length; k++)
		{
			ContentInfoScriptable arenaContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaIds[k]);
			sprites[index] = arenaContentInfo.Thumb;
			names[index] = SingletonBase<LocalizationManager>.Instance.GetString(arenaContentInfo.LocalizationKey);
			scales[index] = new Vector2(2f, 2f);
			index++;
		}
		infoScrollDialog.SetUp(sprites, names, scales, new string[count], "package_contains", true, true, null);
		SingletonBase<DADialogManager>.Instance.QueueDialogue(infoScrollDialog);
	}

	/// <summary>
	/// 2 cars + 1 helmet + 3 arenas = 6 slots: cars at 0 and 1, the helmet at 2, and the arenas at
	/// 3 to 5 in the order listed.
	/// </summary>
	public void ShowInfoFireworksPack()
	{
		InfoScrollDialog infoScrollDialog = (InfoScrollDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
		int[] carIds = new int[]
		{
			198,
			146
		};
		int[] helmetIds = new int[]
		{
			125
		};
		int[] arenaIds = new int[]
		{
			121,
			120,
			0x74
		};
		int count = carIds.Length + helmetIds.Length + arenaIds.Length;
		Sprite[] sprites = new Sprite[count];
		string[] names = new string[count];
		Vector2[] scales = new Vector2[count];
		int index = 0;
		for (int i = 0; i < carIds.Length; i++)
		{
			ContentInfoScriptable carContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIds[i]);
			sprites[index] = carContentInfo.Thumb;
			names[index] = SingletonBase<LocalizationManager>.Instance.GetString(carContentInfo.LocalizationKey);
			scales[index] = new Vector2(2f, 2f);
			index++;
		}
		for (int j = 0; j < helmetIds.Length; j++)
		{
			ContentInfoScriptable helmetContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetIds[j]);
			sprites[index] = helmetContentInfo.Thumb;
			names[index] = SingletonBase<LocalizationManager>.Instance.GetString(helmetContentInfo.LocalizationKey);
			scales[index] = new Vector2(2f, 2f);
			index++;
		}
		for (int k = 0; k < arenaIds.Length; k++)
		{
			ContentInfoScriptable arenaContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaIds[k]);
			sprites[index] = arenaContentInfo.Thumb;
			names[index] = SingletonBase<LocalizationManager>.Instance.GetString(arenaContentInfo.LocalizationKey);
			scales[index] = new Vector2(2f, 2f);
			index++;
		}
		infoScrollDialog.SetUp(sprites, names, scales, new string[count], "package_contains", true, true, null);
		SingletonBase<DADialogManager>.Instance.QueueDialogue(infoScrollDialog);
	}

	/// <summary>
	/// The longest list in this class: 2 + 6 + 5 = 13 slots, so SetUp leaves horizontal scrolling
	/// on, since only lists of four or fewer have it turned off. Cars take 0 and 1, helmets 2 to 7
	/// and arenas 8 to 12.
	/// </summary>
	public void ShowInfoSummerSoccer2018Pack()
	{
		InfoScrollDialog infoScrollDialog = (InfoScrollDialog)SingletonBase<DADialogManager>.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
		int[] carIds = new int[]
		{
			0xD5,
			0xD4
		};
		int[] helmetIds = new int[]
		{
			0x3AD,
			0x3B4,
			0x3B5,
			0x3B9,
			0x3BE,
			0x3C0
		};
		int[] arenaIds = new int[]
		{
			86,
			87,
			88,
			89,
			90
		};
		int count = carIds.Length + helmetIds.Length + arenaIds.Length;
		Sprite[] sprites = new Sprite[count];
		string[] names = new string[count];
		Vector2[] scales = new Vector2[count];
		int index = 0;
		for (int i = 0; i < carIds.Length; i++)
		{
			ContentInfoScriptable carContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetCarContentInfo(carIds[i]);
			sprites[index] = carContentInfo.Thumb;
			names[index] = SingletonBase<LocalizationManager>.Instance.GetString(carContentInfo.LocalizationKey);
			scales[index] = new Vector2(2f, 2f);
			index++;
		}
		for (int j = 0; j < helmetIds.Length; j++)
		{
			ContentInfoScriptable helmetContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(helmetIds[j]);
			sprites[index] = helmetContentInfo.Thumb;
			names[index] = SingletonBase<LocalizationManager>.Instance.GetString(helmetContentInfo.LocalizationKey);
			scales[index] = new Vector2(2f, 2f);
			index++;
		}
		for (int k = 0; k < arenaIds.Length; k++)
		{
			ContentInfoScriptable arenaContentInfo = SingletonBase<ResourceManagerMono>.Instance.GetArenaContentInfo(arenaIds[k]);
			sprites[index] = arenaContentInfo.Thumb;
			names[index] = SingletonBase<LocalizationManager>.Instance.GetString(arenaContentInfo.LocalizationKey);
			scales[index] = new Vector2(2f, 2f);
			index++;
		}
		infoScrollDialog.SetUp(sprites, names, scales, new string[count], "package_contains", true, true, null);
		SingletonBase<DADialogManager>.Instance.QueueDialogue(infoScrollDialog);
	}

	/// <summary>
	/// Thumbnails shown by ShowInfo, one per entry. Entry 1 may be replaced at runtime for the
	/// CountryCodes.CN region.
	/// </summary>
	public Sprite[] ContentSprites;

	/// <summary>
	/// Keys that SetUp passes to the LocalizationManager, one per sprite. ShowInfo overwrites entry
	/// 3 with a coin format string on every call.
	/// </summary>
	public string[] SpriteNames;

	/// <summary>
	/// A null or empty entry makes SetUp use GetString for that name. A non-empty entry is passed
	/// to GetFormattedString along with the name.
	/// </summary>
	[Tooltip("Needs to have the same amounts of fields as SpriteNames - leave empty for the names that do not need replacements.")]
	public string[] ReplacementStrings;

	/// <summary>
	/// Key for the dialog's description text. If it is null or empty, SetUp leaves the description
	/// text unchanged.
	/// </summary>
	public string BubbleDescription;

	/// <summary>
	/// Swapped into ContentSprites[1], together with chinaAlternativeSpriteName into
	/// SpriteNames[1], under the region check in ShowInfo.
	/// </summary>
	public Sprite chinaAlternativeSprite;

	public string chinaAlternativeSpriteName;
}
