/*
 * Stores the player's on/off toggles for sound effects, music, random objects and everyplay, all
 * on by default.
 */
using System;
using System.Runtime.Serialization;

namespace Serializer
{
	[Serializable]
	public class Settings
	{
		public bool soundEffectsOn = true;
		public bool musicOn = true;
        public bool randomObjectsOn = true;
        [OptionalField]
        public bool everyplayOn = true;
	}
}
