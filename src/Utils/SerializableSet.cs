/*
 * A hash set that BinaryFormatter can write to and read from the save file (the open content ids,
 * seen guide items, completed missions).
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Utils
{
	[Serializable]
	public class SerializableSet<T> : HashSet<T>
	{
		public SerializableSet()
		{
		}

		protected SerializableSet(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
