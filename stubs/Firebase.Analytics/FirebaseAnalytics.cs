// Stand-in for Firebase Analytics (Firebase.Analytics): no Firebase service is reached, so an event is logged
// nowhere.
namespace Firebase.Analytics
{
	public class Parameter
	{
		public Parameter(string parameterName, string parameterValue) { }
		public Parameter(string parameterName, long parameterValue) { }
		public Parameter(string parameterName, double parameterValue) { }
	}

	public static class FirebaseAnalytics
	{
		public static void LogEvent(string name, params Parameter[] parameters) { }
	}
}
