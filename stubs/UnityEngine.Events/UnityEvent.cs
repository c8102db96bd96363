// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): persistent calls (scene data: target object,
// method name, optional fixed argument) run first, then the listeners added in code, as Unity does. Only the
// persistent calls are copied by Instantiate.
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

		const BindingFlags AnyMethod = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		[NonSerialized] internal Delegate m_Calls;

		public void AddPersistentListener(Object target, string methodName, object argument = null)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
		}

		public void RemoveAllListeners() { m_Calls = null; }

		internal void InvokePersistent(object[] args)
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				if (call.target == null || string.IsNullOrEmpty(call.methodName)) continue;
				object[] given = call.argument != null ? new[] { call.argument } : args;
				MethodInfo method = null;
				// The method is found by name and parameter count alone, on the target's type or
				// its nearest base that declares one; Unity also matches the persistent call's
				// argument type.
				for (Type t = call.target.GetType(); t != null && method == null; t = t.BaseType)
					method = t.GetMethods(AnyMethod).FirstOrDefault(m => m.Name == call.methodName && m.GetParameters().Length == given.Length)
						?? t.GetMethods(AnyMethod).FirstOrDefault(m => m.Name == call.methodName && m.GetParameters().Length == 0);
				if (method == null) throw new MissingMethodException(call.target.GetType().Name, call.methodName);
				try { method.Invoke(method.IsStatic ? null : call.target, method.GetParameters().Length == 0 ? null : given); }
				catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { m_Calls = Delegate.Combine(m_Calls, call); }
		public void RemoveListener(UnityAction call) { m_Calls = Delegate.RemoveAll(m_Calls, call); }

		public void Invoke()
		{
			UnityAction calls = (UnityAction)m_Calls;
			InvokePersistent(new object[0]);
			calls?.Invoke();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { m_Calls = Delegate.Combine(m_Calls, call); }

		public void Invoke(T0 arg0)
		{
			UnityAction<T0> calls = (UnityAction<T0>)m_Calls;
			InvokePersistent(new object[] { arg0 });
			calls?.Invoke(arg0);
		}
	}
}
