/*
 * Describes one purchasable store offer as a ScriptableObject asset. It holds the tab category,
 * SKU and store names, display assets and text, the granted content and currency amounts, and
 * ribbon flags. The rotation controller reads these fields to decide visibility, and writes
 * Priority and WithinSetPriority onto the asset at run time to order offers within a tab. Equals
 * and the == and != operators compare by SKU string, so two assets with the same SKU count as the
 * same offer when lists are searched.
 */
using UnityEngine;

namespace IapControllers {
    [CreateAssetMenuAttribute(fileName = "IAPContentInfo", menuName = "IAPContentInfo")]
    public partial class IAPContentInfo : ScriptableObject {

        /// <summary>
        /// Decides which store tab the offer is grouped under when the rotation controller builds
        /// its per-tab dictionary.
        /// </summary>
        [SerializeField]
        private Utils.IAPTabCategory _category;
        /// <summary>
        /// The rotation controller enforces this: a later big IAP in the same category replaces the
        /// earlier one only if its priority is higher, otherwise it is dropped.
        /// </summary>
        [SerializeField]
        [Header("There can be only one big IAP in each category")]
        private bool _isBigIap;

        /// <summary>
        /// When set, CheckSpecialConditions switches on the SKU; a SKU without its own case there
        /// passes as if the flag were off.
        /// </summary>
        [Header("Define a new SpecialCheck in the IAPRotationController")]
        [SerializeField]
        private bool _SpecialAvailabilityRequirement;

        [SerializeField]
        private string _IAPNameLocalizationKey;
        [SerializeField]
        private string _IAPProductNameLocalizationKey;
        /// <summary>
        /// Identity of the offer: equality, the special-condition switch and the weekday disable
        /// lookup all key on this string.
        /// </summary>
        [SerializeField]
        private string _IAPSKUString;
        [SerializeField]
        private string _appleAppStoreName;
        [SerializeField]
        private string _googlePlayName;

        [SerializeField]
        private GameObject _buttonPrefab;
        [Header("Leave picture empty to use picture in prefab")]
        [SerializeField]
        private Sprite _iapPicture;
        [Header("Alternative coin picture for IAP bundles")]
        [SerializeField]
        private Sprite _coinPicture;
        [SerializeField]
        private string _IAPDescription;
        [SerializeField]
        private string[] _IAPDescReplacementStrings;
        [SerializeField]
        private string _altText1;
        [SerializeField]
        private string _altText2;

        [SerializeField]
        [Header("IAP Content")]
        private bool _isConsumable;
        /// <summary>
        /// These ID arrays are cast to int and matched against the player's open car, helmet and
        /// level ID lists to decide ownership.
        /// </summary>
        [SerializeField]
        private CarID[] _CarContent;
        [SerializeField]
        private HelmetID[] _HelmetContent;
        [SerializeField]
        private LevelID[] _ArenaContent;
        [SerializeField]
        private int _coinAmount;
        [SerializeField]
        private int _eventCurrencyAmount;
        [SerializeField]
        private int _hotTicketAmount;
        [SerializeField]
        private int _hotBoltAmount;

        /// <summary>
        /// Not serialized. It is assigned on every rotation pass: 0 for default-store offers and
        /// the set's SetPriority otherwise. Because the asset is shared, the last assigned value
        /// stays until the next pass.
        /// </summary>
        private int _priority;

        [SerializeField]
        [Header("Ribbons")]
        private bool _isBestValue;
        [SerializeField]
        private bool _isMostPopular;
        [SerializeField]
        private bool _isAvailableOnlyToday;
        /// <summary>
        /// Serialized, but the rotation controller overwrites it with the offer's position within
        /// its set.
        /// </summary>
        [SerializeField]
        private int _WithinSetPriority;



        public Utils.IAPTabCategory Category
        {
            get { return _category; }

        }
        public bool IsBigIap
        {
            get { return _isBigIap; }
        }
        public bool HasSpecialAvailabilityRequirement
        {
            get
            {
                return _SpecialAvailabilityRequirement;
            }
        }
        public string IAPNameLocalizationKey
        {
            get { return _IAPNameLocalizationKey; }
        }
        public string IAPProductNameLocalizationKey
        {
            get { return _IAPProductNameLocalizationKey; }
        }
        public string IAPSKUString
        {
            get { return _IAPSKUString; }
        }
        public string AppleAppStoreName
        {
            get { return _appleAppStoreName; }
        }
        public string GooglePlayName
        {
            get { return _googlePlayName; }
        }
        public GameObject ButtonPrefab
        {
            get { return _buttonPrefab; }
        }
        public Sprite IapPicture
        {
            get { return _iapPicture; }
        }

        public Sprite CoinPicture
        {
            get { return _coinPicture; }
        }

        public Vector2 IapPictureScale
        {
            get { return _iapPictureScale; }
        }
        public string IAPDescription
        {
            get { return _IAPDescription; }
        }
        public string[] IAPDescReplacementStrings
        {
            get { return _IAPDescReplacementStrings; }
        }

        public string AltText1
        {
            get
            {
                return _altText1;
            }
        }
        public string AltText2
        {
            get
            {
                return _altText2;
            }
        }

        //IAP specific information
        public bool IsConsumable
        {
            get { return _isConsumable; }
        }
        public CarID[] CarContent
        {
            get { return _CarContent; }
        }
        public HelmetID[] HelmetContent
        {
            get { return _HelmetContent; }
        }
        public LevelID[] ArenaContent
        {
            get { return _ArenaContent; }
        }

        public int CoinAmount {
            get { return _coinAmount; }
        }
        public int EventCurrencyAmount {
            get { return _eventCurrencyAmount; }
        }
        public int HotTicketAmount {
            get { return _hotTicketAmount; }
        }

		public int HotBoltAmount {
			get { return _hotBoltAmount; }
		}

        /// <summary>
        /// Higher is better
        /// Priority is defined by which Set the IAP is in.
        /// If two IAPs are in the same set, the order of display is defined by WithinSetPriority.
        /// </summary>
        public int Priority
        {
            get { return _priority; }
            set
            {
                _priority = value;
            }
        }

        // Ribbons
        public bool IsBestValue
        {
            get
            {
                return _isBestValue;
            }
        }

        public bool IsMostPopular
        {
            get
            {
                return _isMostPopular;
            }
        }

        public bool IsAvailableOnlyToday
        {
            get
            {
                return _isAvailableOnlyToday;
            }
        }

        /// <summary>
        /// Unlike Priority, a lower value sorts first; ties on Priority are broken by ascending
        /// WithinSetPriority.
        /// </summary>
        public int WithinSetPriority {
            get{
                return _WithinSetPriority;
            }
            set{
                _WithinSetPriority = value;
            }
        }

        /// <summary>
        /// Compares SKU strings only; other fields may differ and the objects still count as equal.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o == null)
            {
                return false;
            }

            IAPContentInfo p = o as IAPContentInfo;
            if (this.IAPSKUString.Equals(p.IAPSKUString))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Typed overload chosen when the argument is statically an IAPContentInfo; a null argument
        /// returns false.
        /// </summary>
        public bool Equals(IAPContentInfo iapContentInfo)
        {
            if (iapContentInfo == null)
            {
                return false;
            }

            if (this.IAPSKUString.Equals(iapContentInfo.IAPSKUString))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The same-reference and both-null cases return true first. The operands are cast to
        /// object so the null test does not call this operator again.
        /// </summary>
        public static bool operator ==(IAPContentInfo iapContentInfo1, IAPContentInfo iapContentInfo2)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(iapContentInfo1, iapContentInfo2))
            {
                return true;
            }
            if (((object)iapContentInfo1 == null) || ((object)iapContentInfo2 == null))
            {
                return false;
            }
            return iapContentInfo1.IAPSKUString.Equals(iapContentInfo2.IAPSKUString);
        }

        /// <summary>
        /// Mirrors ==, returning the negated result in each case.
        /// </summary>
        public static bool operator !=(IAPContentInfo iapContentInfo1, IAPContentInfo iapContentInfo2)
        {
            if (System.Object.ReferenceEquals(iapContentInfo1, iapContentInfo2))
            {
                return false;
            }
            if (((object)iapContentInfo1 == null) || ((object)iapContentInfo2 == null))
            {
                return true;
            }
            return !(iapContentInfo1.IAPSKUString.Equals(iapContentInfo2.IAPSKUString));
        }

        /// <summary>
        /// Mixes the SKU and name-key hashes as (17*23 + h(SKU))*23 + h(nameKey), with int overflow
        /// wrapping under unchecked arithmetic.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash * 23 + IAPSKUString.GetHashCode();
            hash = hash * 23 + IAPNameLocalizationKey.GetHashCode();
            return hash;
        }
    }

}
