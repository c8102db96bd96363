// Stand-in for the Unity engine (UnityEngine core): Object with Unity's null rules, Instantiate, Destroy, Find; the asset placeholders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = "";
		static int nextId;
		readonly int id = ++nextId;

		public virtual string name { get => _name; set => _name = value ?? ""; }
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => id;

		static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object x, Object y) => IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);
		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null, null);
		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)Engine.Clone(original, parent, instantiateInWorldSpace, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, true, position, rotation);
		public static Object Instantiate(Object original) => Engine.Clone(original, null, false, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, null, true, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Engine.Clone(original, parent, true, position, rotation);

		public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) => Engine.KeepOnLoad(target);

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => Engine.FindObjects(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T)).Cast<T>().ToArray();
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.Send(so, "Awake");
			Engine.Send(so, "OnEnable");
			return so;
		}
	}

	public partial class Texture : Object { }

	public sealed partial class Texture2D : Texture { }

	public sealed partial class Sprite : Object
	{
		public Rect rect { get; internal set; }
		/// <summary>
		/// The box is always centred on the origin, as for a sprite with a centre pivot, since this
		/// stub has no pivot; Unity offsets the centre by the sprite's pivot.
		/// </summary>
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
		public float pixelsPerUnit { get; internal set; } = 100;
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size => extents * 2;
	}

	public partial class Material : Object
	{
		public Color color { get; set; } = Color.white;
	}

	public sealed partial class Font : Object { }

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
		public override string ToString() => text;
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal System.Collections.IEnumerator routine;
		internal string method;
		internal Coroutine child;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
		internal object wait;
		internal int waitFrame;
		internal float waitUntil;
		internal bool finished;
		internal Coroutine() { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	public abstract class PropertyAttribute : Attribute { }
	/// <summary>
	/// These attribute constructors drop their arguments; Unity keeps them in public fields such as
	/// header, tooltip, min and max.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } public int order { get; set; } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
}

namespace UnityEngine.Serialization { internal static class NamespaceMarker { } }
namespace UnityEngine.Assertions { internal static class NamespaceMarker { } }
namespace UnityEngine.Analytics { internal static class NamespaceMarker { } }
