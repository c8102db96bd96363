/*
 * Questions only an Android device can answer. Installed packages live in the Android package
 * manager, which this build does not run on, so no package counts as installed.
 */
namespace Utils
{
	public static class AndroidSpecific
	{
		public static bool IsAndroidPackageInstalled(string packageName)
		{
			return false;
		}
	}
}
