/*
 * Reads the save file that PlayerDataManager.SaveGame writes with BinaryFormatter. Types are
 * matched by name without the assembly version, so a save stays readable after a new build.
 */
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

namespace Utils.Binary
{
	public class AheadBinaryFormatter
	{
		private readonly BinaryFormatter _formatter = new BinaryFormatter { AssemblyFormat = FormatterAssemblyStyle.Simple };

		public object Deserialize(Stream stream)
		{
			return _formatter.Deserialize(stream);
		}
	}
}
