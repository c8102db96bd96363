// Stand-in for Unity Standard Assets' CrossPlatformInput (UnityStandardAssets.CrossPlatformInput), as on mobile:
// virtual axes that the game registers, sets and reads; reading an axis nobody registered registers it at 0.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, VirtualAxis> virtualAxes = new Dictionary<string, VirtualAxis>();

		public static void RegisterVirtualAxis(VirtualAxis axis)
		{
			if (virtualAxes.ContainsKey(axis.name))
				Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
			else
				virtualAxes.Add(axis.name, axis);
		}

		public static void UnRegisterVirtualAxis(string name)
		{
			virtualAxes.Remove(name);
		}

		public static float GetAxis(string name)
		{
			if (!virtualAxes.ContainsKey(name))
				RegisterVirtualAxis(new VirtualAxis(name));
			return virtualAxes[name].GetValue;
		}

		public static void SetAxis(string name, float value)
		{
			if (!virtualAxes.ContainsKey(name))
				RegisterVirtualAxis(new VirtualAxis(name));
			virtualAxes[name].Update(value);
		}

		public class VirtualAxis
		{
			public string name { get; private set; }
			float m_Value;

			public VirtualAxis(string name)
			{
				this.name = name;
			}

			public void Remove()
			{
				UnRegisterVirtualAxis(name);
			}

			public void Update(float value)
			{
				m_Value = value;
			}

			public float GetValue
			{
				get { return m_Value; }
			}
		}
	}
}
