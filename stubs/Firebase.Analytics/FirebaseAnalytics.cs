// Stand-in for Firebase Analytics (Firebase.Analytics): nothing is sent; the events and their parameters are kept,
// in order, in LoggedEvents.
using System.Collections.Generic;

namespace Firebase.Analytics
{
	public class Parameter
	{
		public readonly string Name;
		public readonly object Value;

		public Parameter(string parameterName, string parameterValue)
		{
			Name = parameterName;
			Value = parameterValue;
		}

		public Parameter(string parameterName, long parameterValue)
		{
			Name = parameterName;
			Value = parameterValue;
		}

		public Parameter(string parameterName, double parameterValue)
		{
			Name = parameterName;
			Value = parameterValue;
		}
	}

	public static class FirebaseAnalytics
	{
		public static readonly List<KeyValuePair<string, Parameter[]>> LoggedEvents = new List<KeyValuePair<string, Parameter[]>>();

		public static void LogEvent(string name, params Parameter[] parameters)
		{
			LoggedEvents.Add(new KeyValuePair<string, Parameter[]>(name, parameters));
		}
	}
}
