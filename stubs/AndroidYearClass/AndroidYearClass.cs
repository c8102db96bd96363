// Stand-in for the Android "device year class" plugin (AndroidYearClass): this is no Android device, so the year
// class is unknown, -1, as the plugin answers when it cannot tell.
public static class AndroidYearClass
{
	public static int GetAndroidYearClass()
	{
		return -1;
	}
}
