// Stand-in for Firebase Analytics (Firebase.Analytics): nothing is sent; the events and their parameters are kept,
// in order, in LoggedEvents, and each is printed as a line ("analytics <name> <parameter>=<value> ...").
using System.Collections.Generic;
using System.Linq;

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
			UnityEngine.Debug.Log("analytics " + name + string.Concat(parameters.Select(p => " " + p.Name + "=" + p.Value)));
		}
	}
}
