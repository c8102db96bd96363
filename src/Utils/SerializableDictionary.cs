/*
 * A dictionary that BinaryFormatter can write to and read from the save file (mission saves,
 * high scores, seen promotions).
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Utils
{
	[Serializable]
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		public SerializableDictionary()
		{
		}

		protected SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
