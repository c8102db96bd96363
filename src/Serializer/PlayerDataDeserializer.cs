/*
 * Reads the player data of a save file written by an older build of the game, which BinaryFormatter
 * wrote as the same PlayerDataObject graph.
 */
using System.IO;
using Utils.Binary;

namespace Serializer
{
	public class PlayerDataDeserializer
	{
		public PlayerDataObject DeserializeBytes(byte[] bytes)
		{
			using (MemoryStream stream = new MemoryStream(bytes))
			{
				return (PlayerDataObject)new AheadBinaryFormatter().Deserialize(stream);
			}
		}
	}
}
