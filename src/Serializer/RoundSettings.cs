/*
 * Describes the rules of one match round: how it is won, when and how sudden death happens, enemy
 * spawning, theme and camera options, gravity and which hits end the game. Defaults come from the
 * field initializers, optionally adjusted by the mode constructor or the preset methods.
 * SettingsWithAction lets a caller configure a fresh instance inline, and DeepCopy makes an
 * independent copy through binary serialization, which needs the class and its member types to be
 * serializable.
 */
using System;
using Utils;
using Serializer;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Runtime.Serialization;

namespace Serializer
{
	[Serializable]
	public class RoundSettings
	{
		public bool		winByTime = false;
		public float	winTime = 0.0f;
		public bool		winByCollectingItems = false;
		public int		itemsToCollect = 0;
		public bool		winByEvent = false;
		public bool		overrideSuddenDeathTime = false;
        public bool     suddenDeathRetracts = false;
		public int		spawnEnemies = 0;
		public float	spawnInterval = 0.0f;
        /// <summary>
        /// Optional fields missing from older serialized data load as false, 0 or null, not as the
        /// initializers here; createInitialPlayers, for instance, would load 0 and
        /// deadNPCDisappears false.
        /// </summary>
        [OptionalField]
		public bool 	overrideLevelSuddenDeathTypes = false;
		/// <summary>
		/// Has no initializer, so it is null unless assigned or loaded.
		/// </summary>
		public SerializableSet<string> 	suddenDeathTypes;
        [OptionalField]
        public SuddenDeathType[] suddenDeathEnums;
		public bool useCustomWaterType = false;
		public SuddenDeathWater.WaterType waterType = SuddenDeathWater.WaterType.GoingUp;
		public bool 	useCustomTheme = false;
		public LevelTheme 	levelTheme = LevelTheme.Grassy;
        public string   foreGround = string.Empty;
        [OptionalField]
        public ArenaForeGroundID foregroundID = ArenaForeGroundID.None;
        public bool 	suddenDeathResets = false;
		public bool 	fastRetractEnabled = false;
		public bool 	anchorCameraToRotatingLevel = false;
		public bool 	upsideDownCamera = false;
        public bool     headLightsOn = false;

        [OptionalField]
        public bool overrideSnowFall = false;

        [OptionalField]
        public bool snowFall = false;

        /* these 3 variables are by default set to those values to preserve
         * backwards compatibility, may be diffirent if RoundSettings object
         * is between the missions data*/
        public bool		p1HitEndsGame = true;
		public bool		p2HitEndsGame = true;
		public int		playerToWinByTime = 2;
        public int eventFlags = 1;
        public int playerToWinByEvent = 1;
        public bool suddenDeathEnabled = true;
        public float suddenDeathTime = 10.0f;
        [OptionalField]
        public bool deadNPCDisappears = true;

        public int      scoreToEndGame = -1;
		[OptionalField]
		public int      createInitialPlayers = 2;
        public float    suddenDeathResetTime = 6.0f;
        public float    gravity = -150.0f;

        public RoundSettings()
        {
        }
        
        public RoundSettings(Utils.GameMode mode)
        {
            // Only Koth changes anything; Classic, Multiplayer and every other mode keep the field
            // initializer defaults.
            switch (mode)
            {
                case Utils.GameMode.Classic:
                    break;
                case Utils.GameMode.Multiplayer:
                    break;
                case Utils.GameMode.Koth:
                    this.DefaultKothModeSettings();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Creates a default instance and runs action on it before returning it, e.g.
        /// SettingsWithAction(s =&gt; s.winByTime = true); a null action throws when invoked.
        /// </summary>
        public static RoundSettings SettingsWithAction(Action<RoundSettings> action)
        {
            RoundSettings settings = new RoundSettings();
            action(settings);

            return settings;
        }

        /// <summary>
        /// Turns sudden death on with retracting, resetting and a reset time of 6, enables fast
        /// retract, and sets spawnEnemies to -1 with an 8-second interval. It only overwrites these
        /// fields, so call it before making custom changes to them.
        /// </summary>
        public void DefaultKothModeSettings()
        {
            suddenDeathEnabled = true;
            suddenDeathRetracts = true;
            suddenDeathResets = true;
            suddenDeathResetTime = 6.0f;
            fastRetractEnabled = true;
            spawnEnemies = -1;
            spawnInterval = 8.0f;
        }

        /// <summary>
        /// Like the Koth preset but with sudden death off and a 5-second spawn interval; the other
        /// sudden death fields are left as they were.
        /// </summary>
        public void DefaultAiDemoModeSettings()
        {
            suddenDeathEnabled = false;
            spawnEnemies = -1;
            spawnInterval = 5.0f;
        }

        /// <summary>
        /// Serializes this object into memory and reads it back, so nested objects such as
        /// suddenDeathTypes and suddenDeathEnums are copied rather than shared. BinaryFormatter
        /// throws if any member's type is not serializable.
        /// </summary>
        public RoundSettings DeepCopy()
        {
            Object A = null;
            BinaryFormatter bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                bf.Serialize(ms, this);
                // Rewinds the stream so that deserialization reads from the start of what was just
                // written.
                ms.Position = 0;
                A = bf.Deserialize(ms);
            }
            if (A == null)
                return null;
            
            return (RoundSettings)A;
        }
    }
}
