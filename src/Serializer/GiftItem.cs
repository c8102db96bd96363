/*
 * Serializable record of a reward type, value, topic and description. BoltGift adds nothing but a
 * separate type and passes every argument to the base constructor.
 */
using System;

namespace Serializer
{
	[Serializable]
	public class GiftItem
	{
		public GiftItem (Mission.RewardType type, int value, string topic, string description)
		{
			this.type = type;
			this.value = value;
			this.topic = topic;
			this.description = description;
		}

		public Mission.RewardType type;
		public int value;
		public string topic;
		public string description;
	}

	[Serializable]
	public class BoltGift : GiftItem
	{
		public BoltGift (Mission.RewardType type, int value, string topic, string description) : base(type, value, topic, description)
		{
		}
	}
}
