/*
 * Round-trips Settings through BinaryFormatter, the save file's format, checking that a changed
 * flag and an untouched default both survive; the assembly attribute makes every test class here
 * run one at a time.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Serializer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveDataTests
{
#pragma warning disable SYSLIB0011
	[Fact]
	public void SettingsSurviveTheSaveFileFormat()
	{
		var settings = new Settings { musicOn = false };
		var stream = new MemoryStream();
		new BinaryFormatter().Serialize(stream, settings);
		stream.Position = 0;
		var loaded = (Settings)new BinaryFormatter().Deserialize(stream);
		Assert.False(loaded.musicOn);
		Assert.True(loaded.soundEffectsOn);
	}
#pragma warning restore SYSLIB0011
}
