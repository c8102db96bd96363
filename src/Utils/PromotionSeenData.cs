/*
 * What the save file remembers of one promotion item: when it was last shown, how many times,
 * and at which index of the promotion rotation.
 */
using System;

namespace Utils
{
	[Serializable]
	public class PromotionSeenData
	{
		public DateTime lastDateTime;
		public int lastIndex;
		public int times;
	}
}
