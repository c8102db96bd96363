/*
 * Gathers into one Inspector-edited asset the lists of every other data asset the game reads: item
 * info for cars, arenas, helmets, props, ammo and effects, arena backgrounds and foregrounds,
 * collection pages, mission layouts for each mode, ad and social media restrictions for each
 * platform, and theme priorities and restrictions. Each array is filled by hand in the Inspector
 * and handed out unchanged through a read-only property, so callers see entries in the order set
 * there. Nothing here filters, sorts or checks the entries, and a slot left empty reaches callers
 * as a null element.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ContentInfoReferences.asset", menuName = "Drive Ahead Assets/Content Info References Asset")]
public class ContentInfoReferences : ScriptableObject
{
    /// <summary>
    /// Header only groups the fields under a caption in the Inspector and changes no data.
    /// </summary>
    [Header("Content Info Assets")] [SerializeField]
    private ContentInfoScriptable[] _carContentInfoEntries;

    [SerializeField] private ContentInfoScriptable[] _arenaContentInfoEntries;
    [SerializeField] private ContentInfoScriptable[] _helmetContentInfoEntries;
    [SerializeField] private ArenaPropInfoScriptable[] _arenaPropInfoEntries;
    [SerializeField] private AmmoContentInfoScriptable[] _ammoContentInfoEntries;
    [SerializeField] private ParticleEffectContentInfoScriptable[] _particleEffectContentInfoEntries;
    
    [Header("Arena Elements")]
    [SerializeField] private ArenaBackground[] _arenaBackgroundEntries;
    [SerializeField] private ArenaForeground[] _arenaForegroundEntries;
    [SerializeField] private ArenaElementInfo[] _arenaElementInfos;

    [Header("Collection Page Assets")] [SerializeField]
    private CollectionPageInfo[] _carCollectionPages;

    [SerializeField] private CollectionPageInfo[] _helmetCollectionPages;
    [SerializeField] private CollectionPageInfo[] _arenaCollectionPages;
    /// <summary>
    /// This is the one field here that holds a single prefab rather than a list of entries.
    /// </summary>
    [SerializeField] private GameObject _emptyCollectionSlotPrefab;


    [Header("Mission Layouts")] [SerializeField]
    private MissionLayout[] _calendarLayouts;

    [SerializeField] private MissionLayout[] _stadiumLayouts;
    [SerializeField] private MissionLayout[] _bossLayouts;
    [SerializeField] private MissionLayout[] _timeAttackLayouts;
    [SerializeField] private MissionLayout[] _tutorialLayouts;
    [SerializeField] private MissionLayout[] _eventLayouts;

    [Header("Ads and Social Media")]
    [SerializeField] private AdAndSocialMediaRestriction[] _androidAdAndSocialMediaRestrictions;
    [SerializeField] private AdAndSocialMediaRestriction[] _iosAdAndSocialMediaRestrictions;

    [Header("Themes")]
    [SerializeField] private ThemePriority[] _themePriorities;
    [SerializeField] private RestrictedThemeEntry[] _themeRestrictions;
    


    #region Properties
    /// <summary>
    /// Each property returns the serialized array itself, not a copy. Changing an element through
    /// it therefore changes the array that every other reader of this asset sees.
    /// </summary>
    public ContentInfoScriptable[] CarContentInfoEntries => _carContentInfoEntries;
    public ContentInfoScriptable[] ArenaContentInfoEntries => _arenaContentInfoEntries;
    public ContentInfoScriptable[] HelmetContentInfoEntries => _helmetContentInfoEntries;
    public ArenaPropInfoScriptable[] ArenaPropContentInfoEntries => _arenaPropInfoEntries;
    public AmmoContentInfoScriptable[] AmmoContentInfoEntries => _ammoContentInfoEntries;
    public ParticleEffectContentInfoScriptable[] ParticleEffectContentInfoEntries => _particleEffectContentInfoEntries;
    public ArenaBackground[] ArenaBackgroundEntries => _arenaBackgroundEntries;
    public ArenaForeground[] ArenaForegroundEntries => _arenaForegroundEntries;
    public ArenaElementInfo[] ArenaElementInfos => _arenaElementInfos;
    public CollectionPageInfo[] CarCollectionPages => _carCollectionPages;
    public CollectionPageInfo[] HelmetCollectionPages => _helmetCollectionPages;
    public CollectionPageInfo[] ArenaCollectionPages => _arenaCollectionPages;
    /// <summary>
    /// This is the only way to reach _themePriorities, and it is exposed under this name.
    /// </summary>
    public ThemePriority[] ThemePririoties => _themePriorities;
    public GameObject EmptyCollectionSlotPrefab => _emptyCollectionSlotPrefab;
    public MissionLayout[] CalendarLayouts => _calendarLayouts;
    public MissionLayout[] StadiumLayouts => _stadiumLayouts;
    public MissionLayout[] BossLayouts => _bossLayouts;
    public MissionLayout[] TimeAttackLayouts => _timeAttackLayouts;
    public MissionLayout[] EventLayouts => _eventLayouts;
    public MissionLayout[] TutorialLayouts => _tutorialLayouts;
    public AdAndSocialMediaRestriction[] AndroidAdAndSocialMediaRestrictions => _androidAdAndSocialMediaRestrictions;
    public AdAndSocialMediaRestriction[] IosAdAndSocialMediaRestrictions => _iosAdAndSocialMediaRestrictions;
    public RestrictedThemeEntry[] ThemeRestrictions => _themeRestrictions;
    #endregion
}
