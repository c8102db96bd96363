// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): persistent calls (scene data: target object,
// method name, optional fixed argument) run first, then listeners added in code, as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		[Serializable]
		public class PersistentCall
		{
			public Object target;
			public string methodName;
			public object argument;
		}

		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		[NonSerialized] List<Delegate> m_Calls;

		internal List<Delegate> calls => m_Calls ?? (m_Calls = new List<Delegate>());

		public void AddPersistentListener(Object target, string methodName, object argument = null)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
		}

		public int GetPersistentEventCount() => m_PersistentCalls.Count;

		public void RemoveAllListeners() { calls.Clear(); }

		internal void Run(object[] args, Action<Delegate> runtime)
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				if (call.target == null || string.IsNullOrEmpty(call.methodName)) continue;
				MethodInfo method = null;
				object[] given = call.argument != null ? new[] { call.argument } : args;
				for (Type t = call.target.GetType(); t != null && method == null; t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == call.methodName && m.GetParameters().Length == given.Length)
						?? t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == call.methodName && m.GetParameters().Length == 0);
				if (method == null) throw new MissingMethodException(call.target.GetType().Name, call.methodName);
				method.Invoke(method.IsStatic ? null : call.target, method.GetParameters().Length == 0 ? null : given);
			}
			foreach (Delegate d in calls.ToArray()) runtime(d);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.RemoveAll(d => d.Equals(call)); }
		public void Invoke() { Run(new object[0], d => ((UnityAction)d)()); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.RemoveAll(d => d.Equals(call)); }
		public void Invoke(T0 arg0) { Run(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0)); }
	}
}
