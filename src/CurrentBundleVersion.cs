/*
 * The version of this build as the stores show it, and its build number. Save files record the
 * version without the build number and migrate data saved by older versions.
 */
public static class CurrentBundleVersion
{
	public static readonly string version = "1.24.0";
	public static readonly string build = "1";
}
