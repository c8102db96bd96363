using UnityEngine;
using System.Collections.Generic;

using ZENBERA.Menu;

using Tapjoy;



using MoreMountains.Tools;

public class ResourceManagerMono : SingletonBase<ResourceManagerMono> {
	
	[SerializeField] private ContentInfoReferences _contentInfoReferencesAsset;
	private Dictionary<ArenaBackgroundID, GameObject> _arenaBackgroundLookUpTable;
	private Dictionary<ArenaBackgroundID, GameObject> ArenaBackgroundLookUpTable
	{
		get{
			if(_arenaBackgroundLookUpTable == null) CreateArenaBackgroundLookUpTable();
			return _arenaBackgroundLookUpTable;
		}
		set{ _arenaBackgroundLookUpTable = value; }
	}

	private Dictionary<ArenaForeGroundID, GameObject> _arenaForegroundLookUpTable;
	private Dictionary<ArenaForeGroundID, GameObject> ArenaForegroundLookUpTable
	{
		get{
			if(_arenaForegroundLookUpTable == null) CreateArenaForegroundLookUpTable();
			return _arenaForegroundLookUpTable;
		}
		set{ _arenaForegroundLookUpTable = value; }
	}
	
	private Dictionary<ArenaElementID, ArenaElementInfo> _arenaElementsLookUpTable;
	private Dictionary<ArenaElementID, ArenaElementInfo> ArenaElementsLookUpTable{
		get{
			if(_arenaElementsLookUpTable == null) CreateArenaElementsLookUpTable();
			return _arenaElementsLookUpTable;
		}
		set{
			_arenaElementsLookUpTable = value;
		}
	}

	private Dictionary<int, GameObject> _carCollectionPagesLookUpTable;
	private Dictionary<int, GameObject> CarCollectionPagesLookUpTable
	{
		get{ return _carCollectionPagesLookUpTable; }
	}

	private Dictionary<int, GameObject> _helmetCollectionPagesLookUpTable;
	private Dictionary<int, GameObject> HelmetCollectionPagesLookUpTable
	{
		get{ return _helmetCollectionPagesLookUpTable; }
	}

	private Dictionary<int, GameObject> _arenaCollectionPagesLookUpTable;
	private Dictionary<int, GameObject> ArenaCollectionPagesLookUpTable
	{
		get{ return _arenaCollectionPagesLookUpTable; }
	}

	private Dictionary<Utils.LevelTheme, int> _themePriorities;
	private Dictionary<Utils.LevelTheme, int> ThemePriorities
	{
		get{ 
			if(_themePriorities == null) CreateThemePriorities();
			return _themePriorities; 
		}
		set{ _themePriorities = value; }
	}

	private Dictionary<int, CarContentInfoScriptable> _carContentInfo;
	public ContentInfoScriptable[] CarContentInfoArray
	{
		get{ return _contentInfoReferencesAsset.CarContentInfoEntries; }
	}
	public Dictionary<int, CarContentInfoScriptable> CarContentInfo
	{
		get{ 
			if(_carContentInfo == null) CreateCarContentInfoCollection();
			return _carContentInfo; 
		}
		private set{ _carContentInfo = value; }
	}

	private Dictionary<int, HelmetContentInfoScriptable> _helmetContentInfo;
	public ContentInfoScriptable[] HelmetContentInfoArray
	{
		get{ return _contentInfoReferencesAsset.HelmetContentInfoEntries; }
	}
	public Dictionary<int, HelmetContentInfoScriptable> HelmetContentInfo
	{
		get{ 
			if(_helmetContentInfo == null) CreateHelmetContentInfoCollection();
			return _helmetContentInfo; 
		}
		private set{ _helmetContentInfo = value; }
	}

	private  Dictionary<int, ArenaContentInfoScriptable> _arenaContentInfo;
	public ContentInfoScriptable[] ArenaContentInfoArray
	{
		get{ return _contentInfoReferencesAsset.ArenaContentInfoEntries; }
	}
	public Dictionary<int, ArenaContentInfoScriptable> ArenaContentInfo
	{
		get{ 
			if(_arenaContentInfo == null) CreateArenaContentInfoCollection();
			return _arenaContentInfo; 
		}
		private set{ _arenaContentInfo = value; }
	}

	private Dictionary<ArenaPropID, ArenaPropInfoScriptable> _arenaPropInfos;
	private Dictionary<ArenaPropID, ArenaPropInfoScriptable> ArenaPropInfos{
		get{ 
			if(_arenaPropInfos == null) CreateArenaPropsLookUpTable();
			return _arenaPropInfos;
		}
		set{ _arenaPropInfos = value; }
	}

	private Dictionary<AmmoID, AmmoContentInfoScriptable> _ammoContentInfo;
	private Dictionary<AmmoID, AmmoContentInfoScriptable> AmmoContentInfo{
		get{ 
			if(_ammoContentInfo == null) CreateAmmoContentInfoLookUpTable();
			return _ammoContentInfo;
		}
		set{ _ammoContentInfo = value; }
	}

	private Dictionary<ParticleEffectID, ParticleEffectContentInfoScriptable> _particleEffectInfos;
	private Dictionary<ParticleEffectID, ParticleEffectContentInfoScriptable> ParticleEffectInfos{
		get{
			if(_particleEffectInfos == null) CreateParticleEffectInfoLookUpTable();
			return _particleEffectInfos;
		}
		set{ _particleEffectInfos = value;}
	}

	private int _totalPlayerAchievableCarCount = -1;
	private int _totalPlayerAchievableHelmetCount = -1;
	private int _totalAchievableArenaCount = - 1;

	public ContentInfoScriptable[] ContentInfoArray(Utils.ItemType itemType)
	{
		switch( itemType )
		{
		case Utils.ItemType.Car: return CarContentInfoArray;
		case Utils.ItemType.Helmet: return HelmetContentInfoArray;
		case Utils.ItemType.Level: return ArenaContentInfoArray;
		default:
			Debug.LogError("couldn't return content info array for item type: " + itemType.ToString());
			return null;
		}
	}

	/// <summary>
	/// Gets the calendar layout.
	/// </summary>
	public MissionLayout[] CalendarLayout
	{
		get{ 
			if(_contentInfoReferencesAsset != null) return _contentInfoReferencesAsset.CalendarLayouts;
			Debug.LogError("content info references asset not set!");
			return null;
		}
	}

	/// <summary>
	/// Gets the stadium layout.
	/// </summary>
	public MissionLayout[] StadiumLayout
	{
		get{ 
			if(_contentInfoReferencesAsset != null) return _contentInfoReferencesAsset.StadiumLayouts;
			Debug.LogError("content info references asset not set!");
			return null;
		}
	}

	/// <summary>
	/// Gets the boss layout.
	/// </summary>
	public MissionLayout[] BossLayout
	{
		get{ 
			if(_contentInfoReferencesAsset != null) return _contentInfoReferencesAsset.BossLayouts;
			Debug.LogError("content info references asset not set!");
			return null;
		}
	}

	/// <summary>
	/// Gets the time attack layout.
	/// </summary>
	public MissionLayout[] TimeAttackLayout
	{
		get{ 
			if(_contentInfoReferencesAsset != null) return _contentInfoReferencesAsset.TimeAttackLayouts;
			Debug.LogError("content info references asset not set!");
			return null;
		}
	}

	/// <summary>
	/// Gets the event calendar layout.
	/// </summary>
	public MissionLayout[] EventCalendarLayout
	{
		get{ 
			if(_contentInfoReferencesAsset != null) return _contentInfoReferencesAsset.EventLayouts;
			Debug.LogError("content info references asset not set!");
			return null;
		}
	}

	/// <summary>
	/// Gets the tutorial layout.
	/// </summary>
	public MissionLayout[] TutorialLayout
	{
		get{ 
			if(_contentInfoReferencesAsset != null) return _contentInfoReferencesAsset.TutorialLayouts;
			Debug.LogError("content info references asset not set!");
			return null;
		}
	}

	private void CreateCarContentInfoCollection()
	{
		if(_contentInfoReferencesAsset != null)
		{
			CarContentInfo = new Dictionary<int, CarContentInfoScriptable>();

			ContentInfoScriptable[] carContentInfos = _contentInfoReferencesAsset.CarContentInfoEntries;
			for(int i = 0; i < carContentInfos.Length; i++)
			{
				if(carContentInfos[i] == null) Debug.LogWarning("Car content info entry " + i + " is null!");
				else CarContentInfo.Add(carContentInfos[i].ID, (CarContentInfoScriptable)carContentInfos[i]);
			}
		}
		else Debug.LogError("Content info reference asset not set!");
	}

	private void CreateHelmetContentInfoCollection()
	{
		if(_contentInfoReferencesAsset != null)
		{
			HelmetContentInfo = new Dictionary<int, HelmetContentInfoScriptable>();

			ContentInfoScriptable[] helmetContentInfos = _contentInfoReferencesAsset.HelmetContentInfoEntries;
			for(int i = 0; i < helmetContentInfos.Length; i++)
			{
				HelmetContentInfo.Add(helmetContentInfos[i].ID, (HelmetContentInfoScriptable)helmetContentInfos[i]);
			}
		}
		else Debug.LogError("Content info reference asset not set!");
	}

	private void CreateArenaContentInfoCollection()
	{
		if(_contentInfoReferencesAsset != null)
		{
			ArenaContentInfo = new Dictionary<int, ArenaContentInfoScriptable>();

			ContentInfoScriptable[] levelContentInfos = _contentInfoReferencesAsset.ArenaContentInfoEntries;
			for(int i = 0; i < levelContentInfos.Length; i++)
			{
				ArenaContentInfo.Add(levelContentInfos[i].ID, (ArenaContentInfoScriptable)levelContentInfos[i]);
			}
		}
		else Debug.LogError("Content info reference asset not set!");
	}

	private void CreateArenaBackgroundLookUpTable()
	{
		if(_contentInfoReferencesAsset != null)
		{
			ArenaBackground[] arenaBackgroundPrefabs = _contentInfoReferencesAsset.ArenaBackgroundEntries;
			_arenaBackgroundLookUpTable = new Dictionary<ArenaBackgroundID, GameObject>( arenaBackgroundPrefabs.Length );

			for(int i = 0; i < arenaBackgroundPrefabs.Length; i++)
			{
				if(_arenaBackgroundLookUpTable.ContainsKey(arenaBackgroundPrefabs[i].ArenaBackgroundID)) 
				{
					Debug.LogError("Already Contains: " + arenaBackgroundPrefabs[i].ArenaBackgroundID);
				}
				else _arenaBackgroundLookUpTable.Add( arenaBackgroundPrefabs[i].ArenaBackgroundID, arenaBackgroundPrefabs[i].gameObject );
			}
		}
		else Debug.LogError("Content info reference asset not set!");
	}

	private void CreateArenaForegroundLookUpTable()
	{
		if(_contentInfoReferencesAsset != null)
		{
			ArenaForeground[] arenaForegroundPrefabs = _contentInfoReferencesAsset.ArenaForegroundEntries;
			_arenaForegroundLookUpTable = new Dictionary<ArenaForeGroundID, GameObject>( arenaForegroundPrefabs.Length );

			for(int i = 0; i < arenaForegroundPrefabs.Length; i++)
			{
				_arenaForegroundLookUpTable.Add( arenaForegroundPrefabs[i].ArenaForegroundID, arenaForegroundPrefabs[i].gameObject );
			}
		}
		else Debug.LogError("Content info reference asset not set!");
	}

	private void CreateArenaElementsLookUpTable()
	{
		if(_contentInfoReferencesAsset != null)
		{
			ArenaElementInfo[] arenaElementInfos = _contentInfoReferencesAsset.ArenaElementInfos;
			
			ArenaElementsLookUpTable = new Dictionary<ArenaElementID, ArenaElementInfo>( arenaElementInfos.Length );
			
			for(int i = 0; i < arenaElementInfos.Length; i++)
			{
				ArenaElementsLookUpTable.Add(arenaElementInfos[i].ID, arenaElementInfos[i]);
			}
		}
		else Debug.LogError("Content info reference asset not set!");	}
	
	private void CreateArenaPropsLookUpTable()
	{
		if (_contentInfoReferencesAsset != null)
		{
			ArenaPropInfos = new Dictionary<ArenaPropID, ArenaPropInfoScriptable>();

			ArenaPropInfoScriptable[] arenaPropInfos = _contentInfoReferencesAsset.ArenaPropContentInfoEntries;

			for (int i = 0; i < arenaPropInfos.Length; i++)
			{
				if (!ArenaPropInfos.ContainsKey(arenaPropInfos[i].ID))
				{
					ArenaPropInfos.Add(arenaPropInfos[i].ID, arenaPropInfos[i]);
				}
				else
				{
					Debug.LogError("arena prop infos look up table already contains entry for " + arenaPropInfos[i].ID);
				}
			}
		}
		else Debug.LogError("content info references asset not set!");
	}

	private void CreateAmmoContentInfoLookUpTable()
	{
		if(_contentInfoReferencesAsset != null)
		{
			AmmoContentInfo = new Dictionary<AmmoID, AmmoContentInfoScriptable>();

			AmmoContentInfoScriptable[] ammoInfos = _contentInfoReferencesAsset.AmmoContentInfoEntries;

			for(int i = 0; i < ammoInfos.Length; i++)
			{
				if(AmmoContentInfo.ContainsKey(ammoInfos[i].ID) == false)
				{
					AmmoContentInfo.Add(ammoInfos[i].ID, ammoInfos[i]);
				}
				else
				{
					Debug.LogError("ammo content info look-up table already contains entry for " + ammoInfos[i].ID.ToString());
				}
			}
		}
		else Debug.LogError("content info references asset not set!");
	}

	private void CreateParticleEffectInfoLookUpTable()
	{
		if(_contentInfoReferencesAsset != null)
		{
			ParticleEffectInfos = new Dictionary<ParticleEffectID, ParticleEffectContentInfoScriptable>();

			ParticleEffectContentInfoScriptable[] particleEffects = _contentInfoReferencesAsset.ParticleEffectContentInfoEntries;

			for(int i = 0; i < particleEffects.Length; i++)
			{
				if(ParticleEffectInfos.ContainsKey(particleEffects[i].ID) == false)
				{
					ParticleEffectInfos.Add(particleEffects[i].ID, particleEffects[i]);
				}
				else
				{
					Debug.LogError("particle effect info look-up table already contains entry for " + particleEffects[i].ID.ToString());
				}
			}
		}
		else Debug.LogError("content info references asset not set!");
	}

	public ContentInfoScriptable[] GetContentInfosForItem(Utils.ItemType itemType, params Utils.UnlockedBy[] filters)
	{
		switch(itemType)
		{
		case Utils.ItemType.Car: return GetCarContentInfos(filters);
		case Utils.ItemType.Helmet: return GetHelmetContentInfos(filters);
		case Utils.ItemType.Level: return GetArenaContentInfos(filters);
		default:
			Debug.LogError("couldn't get content infos for item type " + itemType);
			return null;
		}
	}
	
	public ContentInfoScriptable[] GetConteontInfosForItem(Utils.ItemType itemType, params Rarity[] filters)
	{
		switch(itemType)
		{
		case Utils.ItemType.Car: return GetCarContentInfos(filters);
		case Utils.ItemType.Helmet: return GetHelmetContentInfos(filters);
		case Utils.ItemType.Level: return GetArenaContentInfos(filters);
		default:
			Debug.LogError("couldn't get content infos for item type " + itemType);
			return null;
		}
	}

	public ContentInfoScriptable GetContentInfoForItem(Utils.ItemType itemType, int id)
	{
		switch(itemType)
		{
		case Utils.ItemType.Car: 
		{
			return GetCarContentInfo(id);
		}
		case Utils.ItemType.Helmet: 
		{
			return GetHelmetContentInfo(id);
		}
		case Utils.ItemType.Level: 
		{
			return GetArenaContentInfo(id);
		}
		default: return null;
		}
	}

	public GameObject GetItemPrefab(Utils.ItemType itemType, int id)
	{
		switch(itemType)
		{
		case Utils.ItemType.Car: return GetCarPrefab(id);
		case Utils.ItemType.Helmet: return GetHelmetPrefab(id);
		case Utils.ItemType.Level: return GetArenaPrefab(id);
		default:
			Debug.LogError("Couldn't get prefab for item type " + itemType.ToString());
			return null;
		}
	}

	public Sprite GetBlueItemThumb(Utils.ItemType itemType, int id)
	{
		switch(itemType)
		{
		case Utils.ItemType.Car: return GetBlueCarThumb(id);
		case Utils.ItemType.Helmet: return GetBlueHelmetThumb(id);
		case Utils.ItemType.Level: return GetArenaThumb(id);
		default:
			Debug.LogError("Couldn't get thumb for item type " + itemType.ToString());
			return null;
		}
	}

	public Sprite GetRedItemThumb(Utils.ItemType itemType, int id)
	{
		switch(itemType)
		{
		case Utils.ItemType.Car: return GetRedCarThumb(id);
		case Utils.ItemType.Helmet: return GetRedHelmetThumb(id);
		case Utils.ItemType.Level: return GetArenaThumb(id);
			default:
			Debug.LogError("Couldn't get thumb for item type " + itemType.ToString());
			return null;
		}
	}

	public int TotalItemCount()
	{
		return TotalCarCount() + TotalHelmetCount() + TotalArenaCount();
	}

	public int TotalItemCountForItemType(Utils.ItemType itemType)
	{
		switch(itemType)
		{
		case Utils.ItemType.Car: return TotalCarCount();
		case Utils.ItemType.Helmet: return TotalHelmetCount();
		case Utils.ItemType.Level: return TotalArenaCount();
		default:
			Debug.LogError("couldn't get total count for item type " + itemType.ToString());
			return 0;
		}
	}

	#region ItemCounts
	public int TotalCarCount()
	{
		int count = 0;
		foreach( KeyValuePair<int,CarContentInfoScriptable> carInfo in CarContentInfo )
		{
			if(!IsRestrictedItem(Utils.ItemType.Car, carInfo.Key)) count++;
		}
		return count;
	}

	public int TotalCarCount(params Rarity[] filters)
	{
		int count = 0;
		foreach( KeyValuePair<int,CarContentInfoScriptable> carInfo in CarContentInfo )
		{
			if(!IsRestrictedItem(Utils.ItemType.Car, carInfo.Key))
			{
				for(int filterIndex = 0; filterIndex < filters.Length; filterIndex++ )
				{
					if(carInfo.Value.Rarity == filters[filterIndex])
					{
						count++;
						break;
					}
				}
			}
		}
		return count;
	}

	public int TotalCarCount(params Utils.UnlockedBy[] filters)
	{
		int count = 0;
		foreach( KeyValuePair<int,CarContentInfoScriptable> carInfo in CarContentInfo )
		{
			if(!IsRestrictedItem(Utils.ItemType.Car, carInfo.Key))
			{
				for(int filterIndex = 0; filterIndex < filters.Length; filterIndex++ )
				{
					if(carInfo.Value.GameAvailibility == filters[filterIndex])
					{
						count++;
						break;
					}
				}
			}
		}
		return count;
	}

	public int TotalHelmetCount()
	{
		int count = 0;
		foreach( KeyValuePair<int,HelmetContentInfoScriptable> helmetInfo in HelmetContentInfo )
		{
			if(!IsRestrictedItem(Utils.ItemType.Helmet, helmetInfo.Key)) count++;
		}
		return count;
	}

	public int TotalHelmetCount(params Rarity[] filters)
	{
		int count = 0;
		foreach( KeyValuePair<int,HelmetContentInfoScriptable> helmetInfo in HelmetContentInfo )
		{
			if(!IsRestrictedItem(Utils.ItemType.Helmet, helmetInfo.Key))
			{
				for(int filterIndex = 0; filterIndex < filters.Length; filterIndex++ )
				{
					if(helmetInfo.Value.Rarity == filters[filterIndex])
					{
						count++;
						break;
					}
				}
			}
		}
		return count;
	}

	public int TotalHelmetCount(params Utils.UnlockedBy[] filters)
	{
		int count = 0;
		foreach( KeyValuePair<int,HelmetContentInfoScriptable> helmetInfo in HelmetContentInfo )
		{
			if(!IsRestrictedItem(Utils.ItemType.Helmet, helmetInfo.Key))
			{
				for(int filterIndex = 0; filterIndex < filters.Length; filterIndex++ )
				{
					if(helmetInfo.Value.GameAvailibility == filters[filterIndex])
					{
						count++;
						break;
					}
				}
			}
		}
		return count;
	}

	public int TotalArenaCount()
	{
		int count = 0;
		foreach( KeyValuePair<int,ArenaContentInfoScriptable> arenaInfo in ArenaContentInfo )
		{
			if(!IsRestrictedItem(Utils.ItemType.Level, arenaInfo.Key)) count++;
		}
		return count;
	}

	public int TotalArenaCount(params Rarity[] filters)
	{
		int count = 0;
		foreach( KeyValuePair<int,ArenaContentInfoScriptable> arenaInfo in ArenaContentInfo )
		{
			if(!IsRestrictedItem(Utils.ItemType.Level, arenaInfo.Key))
			{
				for(int filterIndex = 0; filterIndex < filters.Length; filterIndex++ )
				{
					if(arenaInfo.Value.Rarity == filters[filterIndex])
					{
						count++;
						break;
					}
				}
			}
		}
		return count;
	}

	public int TotalArenaCount(params Utils.UnlockedBy[] filters)
	{
		int count = 0;
		foreach( KeyValuePair<int,ArenaContentInfoScriptable> arenaInfo in ArenaContentInfo )
		{
			if(!IsRestrictedItem(Utils.ItemType.Level, arenaInfo.Key))
			{
				for(int filterIndex = 0; filterIndex < filters.Length; filterIndex++ )
				{
					if(arenaInfo.Value.GameAvailibility == filters[filterIndex])
					{
						count++;
						break;
					}
				}
			}
		}
		return count;
	}

	public int TotalPlayerAchievableItemCountForItemType(Utils.ItemType itemType)
	{
		switch(itemType)
		{
		case Utils.ItemType.Car: return TotalPlayerAchievableCarCount;
		case Utils.ItemType.Helmet: return TotalPlayerAchievableHelmetCount;
		case Utils.ItemType.Level: return TotalPlayerAchievableArenaCount;
		default:
			Debug.LogError("couldn't get total player achievable item count for item " + itemType.ToString());
			return 0;
		}
	}

	public int TotalPlayerAchievableCarCount
	{
		get{
			if(_totalPlayerAchievableCarCount < 0)
				_totalPlayerAchievableCarCount = GetTotalItemCountForItemType(Utils.ItemType.Car, new Rarity[]{ Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.Achievement, Rarity.CommonObdelia, Rarity.RareObdelia, Rarity.EpicObdelia, Rarity.LegendaryObdelia });
			return _totalPlayerAchievableCarCount;
		}
		private set{ _totalPlayerAchievableCarCount = value; }
	}

	public int TotalPlayerAchievableHelmetCount
	{
		get{
			if(_totalPlayerAchievableHelmetCount < 0)
				_totalPlayerAchievableHelmetCount = GetTotalItemCountForItemType(Utils.ItemType.Helmet, new Rarity[]{ Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.Achievement, Rarity.CommonObdelia, Rarity.RareObdelia, Rarity.EpicObdelia, Rarity.LegendaryObdelia });
			return _totalPlayerAchievableHelmetCount;
		}
		private set{ _totalPlayerAchievableHelmetCount = value; }
	}

	public int TotalPlayerAchievableArenaCount
	{
		get{
			if(_totalAchievableArenaCount < 0)
				_totalAchievableArenaCount = GetTotalItemCountForItemType(Utils.ItemType.Level, new Rarity[]{ Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.Achievement, Rarity.CommonObdelia, Rarity.RareObdelia, Rarity.EpicObdelia, Rarity.LegendaryObdelia });
			return _totalAchievableArenaCount;
		}
		private set{ _totalAchievableArenaCount = value; }
	}

	private int GetTotalItemCountForItemType(Utils.ItemType itemType, Rarity[] filters)
	{
		ContentInfoScriptable[] collection = null;
		switch(itemType)
		{
		case Utils.ItemType.Car: collection = CarContentInfoArray;
			break;
		case Utils.ItemType.Helmet: collection = HelmetContentInfoArray;
			break;
		case Utils.ItemType.Level: collection = ArenaContentInfoArray;
			break;
		default:
			Debug.LogError("couldn't get player achievable item count for item type " + itemType.ToString());
			return 0;
		}

		if(collection != null)
		{
			int count = 0;
			foreach(ContentInfoScriptable contentInfo in collection)
			{
				if(contentInfo == null) continue;
				for(int filterIndex = 0; filterIndex < filters.Length; filterIndex++ )
				{
					if(contentInfo.Rarity == filters[filterIndex])
					{
						count++;
						break;
					}
				}
			}
			return count;
		}
		return 0;
	}
	#endregion

	#region CarInfo

	/// <summary>
	/// Gets the car content information at a given ID and does check for region restriction
	/// </summary>
	/// <returns>The car content information at id.</returns>
	/// <param name="id">Identifier.</param>
	public CarContentInfoScriptable GetCarContentInfo(int id)
	{
		if(CarContentInfo.ContainsKey(id))
		{
			CarContentInfoScriptable carInfo = CarContentInfo[id];
			if( IsRestrictedItem(Utils.ItemType.Car, id))
			{
				CarID replacementCarID = GetReplacementCar( id );
				if( CarContentInfo.ContainsKey((int)replacementCarID ) )
				{
					return CarContentInfo[(int)replacementCarID];
				}
				else
				{
					Debug.LogError("couldn't find car info for id " + id);
					return null;
				}
			}
			else return CarContentInfo[id];
		}
		else
		{
			if(id > 0) Debug.LogError("car content info not found with id " + id.ToString());
			return null;
		}
	}
	
	public CarContentInfoScriptable GetCarContentInfo(CarID id)
	{
		return GetCarContentInfo( (int)id );
	}

	#region get multiple car content infos
	/// <summary>
	/// Gets the list of car content infos filtered by game availability
	/// </summary>
	/// <returns>The car content infos.</returns>
	/// <param name="filters">Filters.</param>
	public CarContentInfoScriptable[] GetCarContentInfos(params Utils.UnlockedBy[] filters)
	{
		HashSet<CarContentInfoScriptable> carInfoList = new HashSet<CarContentInfoScriptable>();
		foreach( KeyValuePair<int,CarContentInfoScriptable> carInfo in CarContentInfo )
		{
			int id = carInfo.Key; 
			if( IsRestrictedItem(Utils.ItemType.Car, id))
			{
				  id = (int)GetReplacementCar( id );
			}
			CarContentInfoScriptable replacementCarInfo = GetCarContentInfo( id );
			if(replacementCarInfo != null)
			{
				bool containsFilter = false;
				for(int filterIndex = 0; filterIndex < filters.Length; filterIndex++ )
				{
					if(replacementCarInfo.GameAvailibility == filters[filterIndex]) 
					{
						containsFilter = true; 
						break;
					}
				}
				if(containsFilter)
				{
					carInfoList.Add(replacementCarInfo);
				}
			}
		}

		CarContentInfoScriptable[] contentInfos = new CarContentInfoScriptable[carInfoList.Count];
		carInfoList.CopyTo(contentInfos);
		return contentInfos;
	}

	/// <summary>
	/// Gets the list of car content infos filtered by rarity
	/// </summary>
	/// <returns>The car content infos.</returns>
	/// <param name="filters">Filters.</param>
	public CarContentInfoScriptable[] GetCarContentInfos(params Rarity[] filters)
	{
		HashSet<CarContentInfoScriptable> carInfoList = new HashSet<CarContentInfoScriptable>();
		foreach( KeyValuePair<int,CarContentInfoScriptable> carInfo in CarContentInfo )
		{
			int id = carInfo.Key;
			if( IsRestrictedItem(Utils.ItemType.Car, id))
			{
				id = (int)GetReplacementCar( id );
			}
			CarContentInfoScriptable replacementCarInfo = GetCarContentInfo( id );
			if(replacementCarInfo != null)
			{
				bool containsFilter = false;
				for(int filterIndex = 0; filterIndex < filters.Length; filterIndex++ )
				{
					if(replacementCarInfo.Rarity == filters[filterIndex]) 
					{
						containsFilter = true; 
						break;
					}
				}
				if(containsFilter) 
				{
					carInfoList.Add(replacementCarInfo);
				}
			}
		}

		CarContentInfoScriptable[] contentInfos = new CarContentInfoScriptable[carInfoList.Count];
		carInfoList.CopyTo(contentInfos);
		return contentInfos;
	}

	/// <summary>
	/// Gets the list of car content infos given the list of CarIDs. NOTE: null CarContentInfoScriptables are not included
	/// </summary>
	/// <returns>The car content infos.</returns>
	/// <param name="ids">Identifiers.</param>
	public CarContentInfoScriptable[] GetCarContentInfos(params CarID[] ids)
	{
		HashSet<CarContentInfoScriptable> carInfoList = new HashSet<CarContentInfoScriptable>();
		for(int i = 0; i < ids.Length; i++)
		{
			CarID id = ids[i];
			if( IsRestrictedItem(Utils.ItemType.Car, (int)id))
			{
				id = GetReplacementCar( (int)id );
			}
			CarContentInfoScriptable replacementCarInfo = GetCarContentInfo( id );
			if(replacementCarInfo != null)
			{
				carInfoList.Add(replacementCarInfo);
			}
		}
		
		CarContentInfoScriptable[] contentInfos = new CarContentInfoScriptable[carInfoList.Count];
		carInfoList.CopyTo(contentInfos);
		return contentInfos;
	}

	public CarContentInfoScriptable[] GetCarContentInfos(params int[] ids)
	{
		List<CarID> carIDs = new List<CarID>();
		for(int i = 0; i < ids.Length; i++)
		{
			carIDs.Add( (CarID)ids[i] );
		}
		return GetCarContentInfos( carIDs.ToArray() );
	}

	public ContentInfoScriptable[] GetContentInfos(ContentItemList.ListFilter filter)
	{
		List<ContentInfoScriptable> contentInfos = new List<ContentInfoScriptable>();
		if(filter.itemTypes.Contains( Utils.ItemType.Car ))
			contentInfos.AddRange( FilterCollection(CarContentInfoArray, filter) );
		if(filter.itemTypes.Contains( Utils.ItemType.Helmet ))
			contentInfos.AddRange( FilterCollection(HelmetContentInfoArray, filter) );
		if(filter.itemTypes.Contains( Utils.ItemType.Level ))
			contentInfos.AddRange( FilterCollection(ArenaContentInfoArray, filter) );
		return contentInfos.ToArray();
	}

	ContentInfoScriptable[] FilterCollection(ContentInfoScriptable[] collection, ContentItemList.ListFilter filter)
	{
		List<ContentInfoScriptable> infos = new List<ContentInfoScriptable>();
		foreach(ContentInfoScriptable contentInfo in collection)
		{
			if(filter.themes.Count > 0)
			{
				if(!filter.themes.Contains( contentInfo.Theme )) continue;
			}

			if(filter.rarities.Count > 0)
				if(!filter.rarities.Contains( contentInfo.Rarity ))
					if((int)contentInfo.Rarity > (int)Rarity.Achievement)
					{
						if(!filter.rarities.Contains( Rarity.Legendary )) continue;
					}
					else continue;


			infos.Add(contentInfo);
		}
		return infos.ToArray();
	}
	#endregion

	public GameObject GetCarPrefab(int id)
	{
		CarContentInfoScriptable carInfo = GetCarContentInfo(id);
		return carInfo.Prefab;
	}

	public Sprite GetBlueCarThumb(int id)
	{
		CarContentInfoScriptable carInfo = GetCarContentInfo(id);
		return carInfo.Thumb;
	}

	public Sprite GetRedCarThumb(int id)
	{
		CarContentInfoScriptable carInfo = GetCarContentInfo(id);
		return carInfo.ThumbRed;
	}

	private CarID GetReplacementCar(int id)
	{
		CarID replacementCarID = CarID.None;
		if( CarContentInfo.ContainsKey(id) )
		{
			CarContentInfoScriptable carContentInfo = CarContentInfo[id];
			CountryCodes playerRegion = GameManager.Instance.PlayerRegion;
			for(int restrictionIndex = 0; restrictionIndex < carContentInfo.RegionRestrictions.Length; restrictionIndex++ )
			{
				if(playerRegion == carContentInfo.RegionRestrictions[restrictionIndex].CountryCode)
				{
					replacementCarID = carContentInfo.RegionRestrictions[restrictionIndex].ReplacingCarID;
					break;
				}
			}
		}
		if(replacementCarID == CarID.None) Debug.LogError("couldn't find replacement for car " + id);
		return replacementCarID;
	}
	#endregion

	#region HelmetInfo
	public HelmetContentInfoScriptable GetHelmetContentInfo(int id)
	{
		if(HelmetContentInfo.ContainsKey(id))
		{
			if( IsRestrictedItem(Utils.ItemType.Helmet, id))
			{
				HelmetID replacementHelmetID = GetReplacementHelmet(id);
				if( HelmetContentInfo.ContainsKey((int)replacementHelmetID) )
				{
					return HelmetContentInfo[(int)replacementHelmetID];
				}
				else
				{
					Debug.LogError("couldn't find helmet info for id " + id);
					return null;
				}
			}
			else return HelmetContentInfo[id];
		}
		else
		{
			Debug.LogError("helmet content info not found with id " + id.ToString());
			return null;
		}
	}
	
	public HelmetContentInfoScriptable GetHelmetContentInfo(HelmetID helmetID)
	{
		return GetHelmetContentInfo( (int)helmetID );
	}
	
	#region get multiple helmet content infos
	/// <summary>
	/// Gets the helmet content infos filtered by game availability
	/// </summary>
	/// <returns>The helmet content infos.</returns>
	/// <param name="filters">Filters.</param>
	public HelmetContentInfoScriptable[] GetHelmetContentInfos(params Utils.UnlockedBy[] filters)
	{
		HashSet<HelmetContentInfoScriptable> helmentInfoList = new HashSet<HelmetContentInfoScriptable>();
		foreach( KeyValuePair<int,HelmetContentInfoScriptable> helmetInfo in HelmetContentInfo )
		{
			int id = helmetInfo.Key;
			if( IsRestrictedItem(Utils.ItemType.Helmet, id))
			{
				id = (int)GetReplacementHelmet( id );
			}
			HelmetContentInfoScriptable replacementHelmetInfo = GetHelmetContentInfo( id );
			if(replacementHelmetInfo != null)
			{
				bool containsFilter = false;
				for(int filterIndex = 0; filterIndex < filters.Length; filterIndex++ )
				{
					if(replacementHelmetInfo.GameAvailibility == filters[filterIndex]) 
					{
						containsFilter = true; 
						break;
					}
				}
				if(containsFilter)
				{
					helmentInfoList.Add(replacementHelmetInfo);
				}
			}
		}
		
		HelmetContentInfoScriptable[] contentInfos = new HelmetContentInfoScriptable[helmentInfoList.Count];
		helmentInfoList.CopyTo(contentInfos);
		return contentInfos;
	}

	/// <summary>
	/// Gets the helmet content infos filtered by rarities
	/// </summary>
	/// <returns>The helmet content infos.</returns>
	/// <param name="filters">Filters.</param>
	public HelmetContentInfoScriptable[] GetHelmetContentInfos(params Rarity[] filters)
	{
		HashSet<HelmetContentInfoScriptable> helmentInfoList = new HashSet<HelmetContentInfoScriptable>();
		foreach( KeyValuePair<int,HelmetContentInfoScriptable> helmetInfo in HelmetContentInfo )
		{
			int id = helmetInfo.Key;
			if( IsRestrictedItem(Utils.ItemType.Helmet, id))
			{
				id = (int)GetReplacementHelmet( id );
			}
			HelmetContentInfoScriptable replacementHelmetInfo = GetHelmetContentInfo( id );
			if(replacementHelmetInfo != null)
			{
				bool containsFilter = false;
				for(int filterIndex = 0; filterIndex < filters.Length; filterIndex++ )
				{
					if(replacementHelmetInfo.Rarity == filters[filterIndex]) 
					{
						containsFilter = true; 
						break;
					}
				}
				if(containsFilter) 
				{
					helmentInfoList.Add(replacementHelmetInfo);
				}
			}
		}
		
		HelmetContentInfoScriptable[] contentInfos = new HelmetContentInfoScriptable[helmentInfoList.Count];
		helmentInfoList.CopyTo(contentInfos);
		return contentInfos;
	}

	/// <summary>
	/// Gets the list of helmet content infos given the list of HelmetIDs. NOTE: null HelmetContentInfoScriptables are not included
	/// </summary>
	/// <returns>The helmet content infos.</returns>
	/// <param name="ids">Identifiers.</param>
	public HelmetContentInfoScriptable[] GetHelmetContentInfos(params HelmetID[] ids)
	{
		HashSet<HelmetContentInfoScriptable> helmentInfoList = new HashSet<HelmetContentInfoScriptable>();
		for(int i = 0; i < ids.Length; i++)
		{
			HelmetID id = ids[i];
			if( IsRestrictedItem(Utils.ItemType.Helmet, (int)id))
			{
				id = GetReplacementHelmet( (int)id );
			}
			HelmetContentInfoScriptable replacementHelmetInfo = GetHelmetContentInfo( id );
			if(replacementHelmetInfo != null)
			{
				helmentInfoList.Add(replacementHelmetInfo);
			}
		}

		HelmetContentInfoScriptable[] contentInfos = new HelmetContentInfoScriptable[helmentInfoList.Count];
		helmentInfoList.CopyTo(contentInfos);
		return contentInfos;
	}
	#endregion

	public GameObject GetHelmetPrefab(int id)
	{
		HelmetContentInfoScriptable helmetInfo = GetHelmetContentInfo(id);
		return helmetInfo.Prefab;
	}

	public Sprite GetBlueHelmetThumb(int id)
	{
		HelmetContentInfoScriptable helmetInfo = GetHelmetContentInfo(id);
		return helmetInfo.Thumb;
	}

	public Sprite GetRedHelmetThumb(int id)
	{
		HelmetContentInfoScriptable helmetInfo = GetHelmetContentInfo(id);
		return helmetInfo.ThumbRed;
	}

	private HelmetID GetReplacementHelmet(int id)
	{
		HelmetID replacementHelmetID = HelmetID.None;
		if( HelmetContentInfo.ContainsKey(id) )
		{
			HelmetContentInfoScriptable helmetContentInfo = HelmetContentInfo[id];
			CountryCodes playerRegion = GameManager.Instance.PlayerRegion;
			for(int restrictionIndex = 0; restrictionIndex < helmetContentInfo.RegionRestrictions.Length; restrictionIndex++ )
			{
				if(playerRegion == helmetContentInfo.RegionRestrictions[restrictionIndex].CountryCode)
				{
					replacementHelmetID = helmetContentInfo.RegionRestrictions[restrictionIndex].ReplacingHelmetID;
					break;
				}
			}
		}
		if(replacementHelmetID == HelmetID.None) Debug.LogError("couldn't find replacement for helmet " + id);
		return replacementHelmetID;
	}
	#endregion

	#region ArenaInfo
	public ArenaContentInfoScriptable GetArenaContentInfo(int id)
	{
		if(ArenaContentInfo.ContainsKey(id))
		{
			if( IsRestrictedItem(Utils.ItemType.Level, id))
			{
				LevelID replacementLevelID = GetReplacementArena(id);
				if( ArenaContentInfo.ContainsKey((int)replacementLevelID) )
				{
					return ArenaContentInfo[(int)replacementLevelID];
				}
				else
				{
					Debug.LogError("couldn't find arena info for id " + id);
					return null;
				}
			}
			else return ArenaContentInfo[id];
		}
		else
		{
			Debug.LogError("arena content info not found with id " + id.ToString());
			return null;
		}
	}
	
	public ArenaContentInfoScriptable GetArenaContentInfo(LevelID arenaID)
	{
		return GetArenaContentInfo( (int)arenaID );
	}

	#region get multiple arena content infos
	/// <summary>
	/// Gets the list of Arena Content Infos filtered by playable game mode
	/// </summary>
	/// <returns>The arena content infos for game modes.</returns>
	/// <param name="gameModes">Game modes.</param>
	public ArenaContentInfoScriptable[] GetArenaContentInfosForGameModes(params Utils.GameMode[] gameModes)
	{
		HashSet<ArenaContentInfoScriptable> arenaInfoList = new HashSet<ArenaContentInfoScriptable>();
		foreach( KeyValuePair<int,ArenaContentInfoScriptable> arenaInfo in ArenaContentInfo )
		{
			int id = arenaInfo.Key;
			if( IsRestrictedItem(Utils.ItemType.Level, id))
			{
				id = (int)GetReplacementArena( id );
			}
			ArenaContentInfoScriptable replacementArenaInfo = GetArenaContentInfo( id );
			if(replacementArenaInfo != null)
			{
				bool containsFilter = false;
				for(int filterIndex = 0; filterIndex < gameModes.Length; filterIndex++ )
				{
					for(int gameModeIndex = 0; gameModeIndex < replacementArenaInfo.GameModeRestrictions.Length; gameModeIndex++)
					{
						if(replacementArenaInfo.GameModeRestrictions[gameModeIndex] == gameModes[filterIndex])
						{
							containsFilter = true; 
							break;
						}
					}
				}
				if(containsFilter)
				{
					arenaInfoList.Add(replacementArenaInfo);
				}
			}
		}

		ArenaContentInfoScriptable[] contentInfos = new ArenaContentInfoScriptable[arenaInfoList.Count];
		arenaInfoList.CopyTo(contentInfos);
		return contentInfos;
	}

	public ArenaContentInfoScriptable[] GetArenaContentInfosForMultiplayer()
	{
		HashSet<ArenaContentInfoScriptable> arenaInfoList = new HashSet<ArenaContentInfoScriptable>();
		
		foreach( KeyValuePair<int,ArenaContentInfoScriptable> arenaInfo in ArenaContentInfo )
		{
			int id = arenaInfo.Key;
			if( IsRestrictedItem(Utils.ItemType.Level, id))
			{
				id = (int)GetReplacementArena( id );
			}
			ArenaContentInfoScriptable replacementArenaInfo = GetArenaContentInfo( id );
			if(replacementArenaInfo != null && 
				replacementArenaInfo.Prefab.GetComponent<Arena>().allowedInMultiplayer)
			{
				arenaInfoList.Add(replacementArenaInfo);
			}
		}
		
		ArenaContentInfoScriptable[] contentInfos = new ArenaContentInfoScriptable[arenaInfoList.Count];
		arenaInfoList.CopyTo(contentInfos);
		return contentInfos;
	}

	public GameObject GetArenaPrefab(int id)
	{
		ArenaContentInfoScriptable arenaInfo = GetArenaContentInfo(id);
		return arenaInfo.Prefab;
	}

	/// <summary>
	/// Gets the arena content infos filtered by game availability
	/// </summary>
	/// <returns>The arena content infos.</returns>
	/// <param name="filters">Filters.</param>
	public ArenaContentInfoScriptable[] GetArenaContentInfos(params Utils.UnlockedBy[] filters)
	{
		HashSet<ArenaContentInfoScriptable> arenaInfoList = new HashSet<ArenaContentInfoScriptable>();
		foreach( KeyValuePair<int,ArenaContentInfoScriptable> arenaInfo in ArenaContentInfo )
		{
			int id = arenaInfo.Key;
			if( IsRestrictedItem(Utils.ItemType.Level, id))
			{
				id = (int)GetReplacementArena( id );
			}
			ArenaContentInfoScriptable replacementArenaInfo = GetArenaContentInfo( id );
			if(replacementArenaInfo != null)
			{
				bool containsFilter = false;
				for(int filterIndex = 0; filterIndex < filters.Length; filterIndex++ )
				{
					if(replacementArenaInfo.GameAvailibility == filters[filterIndex]) 
					{
						containsFilter = true; 
						break;
					}
				}
				if(containsFilter)
				{
					arenaInfoList.Add(replacementArenaInfo);
				}
			}
		}
		
		ArenaContentInfoScriptable[] contentInfos = new ArenaContentInfoScriptable[arenaInfoList.Count];
		arenaInfoList.CopyTo(contentInfos);
		return contentInfos;
	}

	public ArenaContentInfoScriptable[] GetArenaContentInfos(params Rarity[] filters)
	{
		HashSet<ArenaContentInfoScriptable> arenaInfoList = new HashSet<ArenaContentInfoScriptable>();
		foreach( KeyValuePair<int,ArenaContentInfoScriptable> arenaInfo in ArenaContentInfo )
		{
			int id = arenaInfo.Key;
			if( IsRestrictedItem(Utils.ItemType.Level, id))
			{
				id = (int)GetReplacementArena( id );
			}
			ArenaContentInfoScriptable replacementArenaInfo = GetArenaContentInfo( id );
			if(replacementArenaInfo != null)
			{
				bool containsFilter = false;
				for(int filterIndex = 0; filterIndex < filters.Length; filterIndex++ )
				{
					if(replacementArenaInfo.Rarity == filters[filterIndex]) 
					{
						containsFilter = true;
						break;
					}
				}
				if(containsFilter)
				{
					arenaInfoList.Add(replacementArenaInfo);
				}
			}
		}
		
		ArenaContentInfoScriptable[] contentInfos = new ArenaContentInfoScriptable[arenaInfoList.Count];
		arenaInfoList.CopyTo(contentInfos);
		return contentInfos;
	}

	/// <summary>
	/// Gets the list of arena content infos given the list of LevelIDs. NOTE: null ArenaContentInfoScriptables are not included
	/// </summary>
	/// <returns>The arena content infos.</returns>
	/// <param name="ids">Identifiers.</param>
	public ArenaContentInfoScriptable[] GetArenaContentInfos(params LevelID[] ids)
	{
		HashSet<ArenaContentInfoScriptable> arenaInfoList = new HashSet<ArenaContentInfoScriptable>();
		for(int i = 0; i < ids.Length; i++)
		{
			LevelID id = ids[i];
			if( IsRestrictedItem(Utils.ItemType.Level, (int)id))
			{
				id = GetReplacementArena( (int)id );
			}
			ArenaContentInfoScriptable replacementArenaInfo = GetArenaContentInfo( id );
			if(replacementArenaInfo != null)
			{
				arenaInfoList.Add(replacementArenaInfo);
			}
		}
		
		ArenaContentInfoScriptable[] contentInfos = new ArenaContentInfoScriptable[arenaInfoList.Count];
		arenaInfoList.CopyTo(contentInfos);
		return contentInfos;
	}
	#endregion

	public Sprite GetArenaThumb(int id)
	{
		ArenaContentInfoScriptable arenaInfo = GetArenaContentInfo(id);
		return arenaInfo.Thumb;
	}

	private LevelID GetReplacementArena(int id)
	{
		LevelID replacementLeveID = LevelID.None;
		if( ArenaContentInfo.ContainsKey(id) )
		{
			ArenaContentInfoScriptable arenaContentInfo = ArenaContentInfo[id];
			CountryCodes playerRegion = GameManager.Instance.PlayerRegion;
			for(int restrictionIndex = 0; restrictionIndex < arenaContentInfo.RegionRestrictions.Length; restrictionIndex++ )
			{
				if(playerRegion == arenaContentInfo.RegionRestrictions[restrictionIndex].CountryCode)
				{
					replacementLeveID = arenaContentInfo.RegionRestrictions[restrictionIndex].ReplacingArenaID;
					break;
				}
			}
		}
		if(replacementLeveID == LevelID.None) Debug.LogError("couldn't find replacement for arena " + id);
		return replacementLeveID;
	}
	#endregion

	#region ItemTypeInformation
	/// <summary>
	/// Determines whether the item with itemType and id is restricted for player region
	/// </summary>
	/// <returns><c>true</c> if restricted item; otherwise, <c>false</c>.</returns>
	/// <param name="itemType">Item type.</param>
	/// <param name="id">Identifier.</param>
	public bool IsRestrictedItem(Utils.ItemType itemType, int id)
	{
		CountryCodes playerRegion = GameManager.instance.PlayerRegion;
		bool isRestricted = false;
		switch(itemType)
		{
		case Utils.ItemType.Car:
		{
			RestrictedCarEntry[] carRestrictions = CarContentInfo.ContainsKey(id) ? CarContentInfo[id].RegionRestrictions : null;
			if(carRestrictions != null)
				for(int restrictionIndex = 0; restrictionIndex < carRestrictions.Length; restrictionIndex++)
					if(carRestrictions[restrictionIndex].CountryCode == playerRegion)
					{
						isRestricted = true;
						break;
					}
			break;
		}
		case Utils.ItemType.Helmet:
		{
			RestrictedHelmetEntry[] helmetRestrictions = HelmetContentInfo.ContainsKey(id) ? HelmetContentInfo[id].RegionRestrictions : null;
			if(helmetRestrictions != null)
				for(int restrictionIndex = 0; restrictionIndex < helmetRestrictions.Length; restrictionIndex++)
					if(helmetRestrictions[restrictionIndex].CountryCode == playerRegion)
					{
						isRestricted = true;
						break; 
					}
			break;
		}
		case Utils.ItemType.Level:
		{
			RestrictedArenaEntry[] arenaRestrictions = ArenaContentInfo.ContainsKey(id) ? ArenaContentInfo[id].RegionRestrictions : null;
			if(arenaRestrictions != null)
				for(int restrictionIndex = 0; restrictionIndex < arenaRestrictions.Length; restrictionIndex++)
					if(arenaRestrictions[restrictionIndex].CountryCode == playerRegion)
					{
						isRestricted = true;
						break;
					}
			break;
		}
		}
		return isRestricted;
	}
	#endregion

	#region BackgroundForeground
	/// <summary>
	/// Gets the arena background prefab at the given ID
	/// </summary>
	/// <returns>The arena background game object.</returns>
	/// <param name="id">Identifier.</param>
	public GameObject GetArenaBackground(ArenaBackgroundID id)
	{
		if(ArenaBackgroundLookUpTable.ContainsKey(id))
		{
			return ArenaBackgroundLookUpTable[id];
		}
		else
		{
			Debug.LogError("couldn't find arena background with id " + id);
			return null;
		}
	}

	/// <summary>
	/// Gets the arena foreground prefab at the given ID
	/// </summary>
	/// <returns>The arena foreground game object.</returns>
	/// <param name="id">Identifier.</param>
	public GameObject GetArenaForeground(ArenaForeGroundID id)
	{
		if(ArenaForegroundLookUpTable.ContainsKey(id))
		{
			return ArenaForegroundLookUpTable[id];
		}
		else if(id == ArenaForeGroundID.None)
		{
			return null;
		}
		else
		{
			Debug.LogError("couldn't find arena foreground with id " + id);
			return null;
		}
	}
	#endregion

	#region ArenaElementInformation
	/// <summary>
	/// Gets the arena element information at the given ID
	/// </summary>
	/// <returns>The element info.</returns>
	/// <param name="arenaElementID">Arena element identifier.</param>
	public ArenaElementInfo GetArenaElementInfo(ArenaElementID arenaElementID)
	{
		if(ArenaElementsLookUpTable.ContainsKey(arenaElementID))
		{
			ArenaElementInfo arenaElementInfo = ArenaElementsLookUpTable[arenaElementID];
			if( IsRestrictedArenaElement(arenaElementID))  
			{
				ArenaElementID replacementArenaElementID = GetReplacementArenaElementID(arenaElementID);
				if( replacementArenaElementID == ArenaElementID.None )
				{
					return null;
				}
				if( ArenaElementsLookUpTable.ContainsKey(replacementArenaElementID) )
				{
					return ArenaElementsLookUpTable[replacementArenaElementID];
				}
				else
				{
					Debug.LogError("couldn't find arena element info info for " + arenaElementID);
					return null;
				}
			}
			else return ArenaElementsLookUpTable[arenaElementID];
		}
		else
		{
			Debug.LogError("arena content info not found with id " + arenaElementID.ToString());
			return null;
		}
	}

	/// <summary>
	/// Gets the arena prop info at the given ID
	/// </summary>
	/// <returns>The arena prop info.</returns>
	/// <param name="id">Identifier.</param>
	public ArenaPropInfoScriptable GetArenaPropInfo(ArenaPropID id)
	{
		if (ArenaPropInfos.ContainsKey(id))
		{
			if (IsRestrictedArenaProp(id))
			{
				ArenaPropID replacementArenaPropID = GetReplacementArenaPropID(id);
				if (replacementArenaPropID == ArenaPropID.None || replacementArenaPropID == ArenaPropID.WhiteCapStoneBlockTiny)
				{
					Debug.LogError("replacement arena prop not set for " + id);
					return null;
				}
				else
				{
					return ArenaPropInfos[replacementArenaPropID];
				}
			}
			else
			{
				return ArenaPropInfos[id];
			}
		}
		else
		{
			return null;
		}
	}
	#endregion

	#region AmmoInformation
	/// <summary>
	/// Gets the ammo info at the given ID
	/// </summary>
	/// <returns>The ammo info.</returns>
	/// <param name="id">Identifier.</param>
	public AmmoContentInfoScriptable GetAmmoInfo( AmmoID id )
	{
		if(AmmoContentInfo.ContainsKey(id))
		{
			return AmmoContentInfo[id];
		}
		else
		{
			Debug.LogError("couldn't find ammo with id: " + id);
			return null;
		}
	}

	/// <summary>
	/// Returns all the AmmoContentInfoScriptables
	/// </summary>
	/// <returns>The ammo infos.</returns>
	public AmmoContentInfoScriptable[] GetAmmoInfos()
	{
		AmmoContentInfoScriptable[] ammos = new AmmoContentInfoScriptable[AmmoContentInfo.Count];
		AmmoContentInfo.Values.CopyTo(ammos, 0);
		return ammos;
	}
	#endregion

	#region ParticleEffectInformation
	/// <summary>
	/// Gets the particle effect info at the given ID
	/// </summary>
	/// <returns>The particle effect info.</returns>
	/// <param name="id">Identifier.</param>
	public ParticleEffectContentInfoScriptable GetParticleEffectInfo( ParticleEffectID id )
	{
		if(ParticleEffectInfos.ContainsKey(id))
		{
			return ParticleEffectInfos[id];
		}
		else
		{
			Debug.LogError("couldn't find particle effect with id: " + id);
			return null;
		}
	}
	#endregion

	/// <summary>
	/// Determines whether the arena element with the given ID is restricted.
	/// </summary>
	/// <returns><c>true</c> if this instance is restricted arena element the specified id; otherwise, <c>false</c>.</returns>
	/// <param name="id">Identifier.</param>
	public bool IsRestrictedArenaElement(ArenaElementID id)
	{
		ArenaElementInfo arenaElementInfo = ArenaElementsLookUpTable[id];
		RestrictedArenaElementEntry[] restrictionList = arenaElementInfo.Restrictions;
		CountryCodes playerRegion = GameManager.Instance.PlayerRegion;
		bool isRestricted = false;
		if(restrictionList != null)
		{
			for(int restrictionIndex = 0; restrictionIndex < restrictionList.Length; restrictionIndex++)
			{
				if(restrictionList[restrictionIndex].Region == playerRegion)
				{
					isRestricted = true;
					break;
				}
			}
		}
		return isRestricted;
	}

	/// <summary>
	/// Gets the replacement arena element identifier.
	/// </summary>
	/// <returns>The replacement arena element identifier.</returns>
	/// <param name="id">Identifier.</param>
	private ArenaElementID GetReplacementArenaElementID(ArenaElementID id)
	{
		ArenaElementID replacementArenaElementID = ArenaElementID.None;
		if( ArenaElementsLookUpTable.ContainsKey(id) )
		{
			ArenaElementInfo arenaElementInfo = ArenaElementsLookUpTable[id];
			CountryCodes playerRegion = GameManager.Instance.PlayerRegion;
			for(int restrictionIndex = 0; restrictionIndex < arenaElementInfo.Restrictions.Length; restrictionIndex++ )
			{
				if(playerRegion == arenaElementInfo.Restrictions[restrictionIndex].Region)
				{
					replacementArenaElementID = arenaElementInfo.Restrictions[restrictionIndex].ReplacingArenaElement;
					break;
				}
			}
		}
		return replacementArenaElementID;
	}

	/// <summary>
	/// Gets the replacement arena prop identifier.
	/// </summary>
	/// <returns>The replacement arena prop identifier.</returns>
	/// <param name="id">Identifier.</param>
	private ArenaPropID GetReplacementArenaPropID(ArenaPropID id)
	{
		ArenaPropID replacementArenaPropID = ArenaPropID.None;
		ArenaPropInfoScriptable arenaPropInfo = ArenaPropInfos[id];
		RestrictedArenaPropEntry[] restrictions = arenaPropInfo.Restrictions;
		CountryCodes playerRegion = GameManager.Instance.PlayerRegion;
		if (restrictions != null)
		{
			for (int restrictionIndex = 0; restrictionIndex < restrictions.Length; restrictionIndex++)
			{
				if (restrictions[restrictionIndex].Region == playerRegion)
				{
					replacementArenaPropID = restrictions[restrictionIndex].ReplacingArenaProp;
					break;
				}
			}
		}
		return replacementArenaPropID;
	}

	#region CollectionPageInformation
	/// <summary>
	/// Gets the collection pages for a specifig item type
	/// </summary>
	/// <returns>The collection pages.</returns>
	/// <param name="itemType">Item type.</param>
	public CollectionPageInfo[] GetCollectionPages( Utils.ItemType itemType )
	{
		if(_contentInfoReferencesAsset == null)
		{
			Debug.LogError("couldn't find collection pages for item type " + itemType.ToString());
			return null;
		}
		
		CollectionPageInfo[] collectionPages = null;
		switch(itemType)
		{
		case Utils.ItemType.Car: collectionPages = _contentInfoReferencesAsset.CarCollectionPages;
			break;
		case Utils.ItemType.Helmet: collectionPages = _contentInfoReferencesAsset.HelmetCollectionPages;
			break;
		case Utils.ItemType.Level: collectionPages = _contentInfoReferencesAsset.ArenaCollectionPages;
			break;
		}

		CollectionPageInfo[] pages = new CollectionPageInfo[collectionPages.Length];
		collectionPages.CopyTo(pages, 0);
		return pages;
	}
	#endregion

	#region ThemePriority

	/// <summary>
	/// Creates the priorities.
	/// </summary>
	private void CreateThemePriorities()
	{
		if(_contentInfoReferencesAsset != null)
		{
			ThemePriorities = new Dictionary<Utils.LevelTheme, int>();
			ThemePriority[] priorities = _contentInfoReferencesAsset.ThemePririoties;
			for(int i = 0; i < priorities.Length; i++)
			{
				if(!ThemePriorities.ContainsKey(priorities[i].Theme))
					ThemePriorities.Add(priorities[i].Theme, priorities[i].Priority);
			}
			int defaultPriority;
			if(!PlayerDataManager.instance.IsTutorialCompleted() && ThemePriorities.TryGetValue(Utils.LevelTheme.Default, out defaultPriority))
			{
				if(defaultPriority != 1)
				{
					Utils.LevelTheme priorityHolder = Utils.LevelTheme.Default;
					foreach(var theme in ThemePriorities)
					{
						if(theme.Value == 1)
						{
							priorityHolder = theme.Key;
						}
					}

					ThemePriorities[Utils.LevelTheme.Default] = 1;
					ThemePriorities[priorityHolder] = defaultPriority;
				}
			}

		}
		else Debug.LogError("content info references asset not set!");
	}

	/// <summary>
	/// Gets the theme priority.
	/// </summary>
	/// <returns>The theme priority.</returns>
	/// <param name="theme">Theme.</param>
	public int GetThemePriority(Utils.LevelTheme theme)
	{
		if(ThemePriorities.ContainsKey(theme))
		{
			return ThemePriorities[theme];	
		}
		else
		{
			Debug.LogError("couldn't find priority for category " + theme.ToString());
			return -1;
		}
	}
	#endregion

	public GameObject EmptyCollectionSlotPrefab()
	{
		if(_contentInfoReferencesAsset != null)
		{
			return _contentInfoReferencesAsset.EmptyCollectionSlotPrefab;
		}
		Debug.LogError("content info references asset not set");
		return null;
	}

	#region Ads and social media
	private AdAndSocialMediaRestriction[] GetAdsAndSocialMediaRestrictions()
	{
		AdAndSocialMediaRestriction[] adAndSocialMediaRestrictions = null;
		#if UNITY_ANDROID && !UNITY_EDITOR
		adAndSocialMediaRestrictions = _contentInfoReferencesAsset.AndroidAdAndSocialMediaRestrictions;
		#else
		adAndSocialMediaRestrictions = _contentInfoReferencesAsset.AndroidAdAndSocialMediaRestrictions;
		#endif
		return adAndSocialMediaRestrictions;
	}	

	/// <summary>
	/// Determines whether or not ads are allowed to be viewed by the player
	/// </summary>
	/// <returns><c>true</c> if this instance is ad enabled; otherwise, <c>false</c>.</returns>
	public bool IsAdsEnabled()
	{
		bool _isEnabled = true;
		
		CountryCodes playerRegion = GameManager.Instance.PlayerRegion;
		
		AdAndSocialMediaRestriction[] adRestrictions = GetAdsAndSocialMediaRestrictions();
		if(adRestrictions != null)
		{
			for(int restrictionIndex = 0; restrictionIndex < adRestrictions.Length; restrictionIndex++)
			{
				if(adRestrictions[restrictionIndex].Region == playerRegion)
				{
					_isEnabled = adRestrictions[restrictionIndex].AdsEnabled;
					break;
				}
			}
		}
		return _isEnabled;
	}
	
	/// <summary>
	/// Determines whether or not facebook sharing is allowed
	/// </summary>
	/// <returns><c>true</c> if this instance is face book enabled; otherwise, <c>false</c>.</returns>
	public bool IsFaceBookEnabled()
	{
		bool _isEnabled = true;
		
		CountryCodes playerRegion = GameManager.Instance.PlayerRegion;
		
		AdAndSocialMediaRestriction[] adAndSocialMediaRestrictions = GetAdsAndSocialMediaRestrictions();
		if(adAndSocialMediaRestrictions != null)
		{
			for(int restrictionIndex = 0; restrictionIndex < adAndSocialMediaRestrictions.Length; restrictionIndex++)
			{
				if(adAndSocialMediaRestrictions[restrictionIndex].Region == playerRegion)
				{
					_isEnabled = adAndSocialMediaRestrictions[restrictionIndex].FaceBookEnabled;
					break;
				}
			}
		}
		else
		{
			Debug.LogError("Ads and social media restrictions not set.");
		}
		return _isEnabled;
	}
	
	public bool IsEveryplayEnabled()
	{
		return false;
	}

    public bool IsVideoRecordingEnabled() {
        if (GameManager.instance.VideoRecordingManager != null) {

            if (GameManager.instance.VideoRecordingManager.videoRecorder != null) {
                return GameManager.instance.VideoRecordingManager.videoRecorder.IsSupported();
            }

           
        }

        return false;
    }
	#endregion

	public bool IsRestrictedTheme(Utils.LevelTheme theme)
	{
		if(_contentInfoReferencesAsset != null && _contentInfoReferencesAsset.ThemeRestrictions != null)
		{
			
			RestrictedThemeEntry[] themeRestrictions = _contentInfoReferencesAsset.ThemeRestrictions;
			CountryCodes playerRegion = GameManager.Instance.PlayerRegion;
			bool isRestricted = false;
			if(themeRestrictions != null)
			{
				for(int i = 0; i < themeRestrictions.Length; i++)
				{
					RestrictedThemeEntry entry = themeRestrictions[i];
					if(entry.Region == playerRegion)
					{
						Utils.LevelTheme[] restrictedTheme = entry.Themes;
						for(int j = 0; j < restrictedTheme.Length; j++)
						{
							if(restrictedTheme[j] == theme) { isRestricted = true; break;}
						}
					}
				}
			}
			return isRestricted;
		}
		return false;
	}

	public bool IsRestrictedArenaProp(ArenaPropID id)
	{
		bool isRestricted = false;
		ArenaPropInfoScriptable arenaPropInfo = ArenaPropInfos[id];

		if (arenaPropInfo != null)
		{
			RestrictedArenaPropEntry[] arenaPropRestrictions = arenaPropInfo.Restrictions;
			CountryCodes playerRegion = GameManager.Instance.PlayerRegion;
			if (arenaPropRestrictions != null)
			{
				for (int i = 0; i < arenaPropRestrictions.Length; i++)
				{
					if (arenaPropRestrictions[i].Region == playerRegion)
					{
						isRestricted = true;
						break;
					}
				}
			}
		}

		return isRestricted;
	}
}
