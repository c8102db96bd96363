// Stand-in for the Unity engine (UnityEngine core): GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// GameObject, Component, Behaviour and MonoBehaviour are thin front ends: activation,
	/// enabling, AddComponent, coroutines, Invoke and SendMessage pass to Engine, which runs the
	/// lifecycle, while these classes hold the component list, the active and enabled flags and the
	/// tree lookups.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform _transform;
		internal bool activeSelfFlag = true;
		internal bool persistent, asset;
		string _tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Type.EmptyTypes) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			_transform = new Transform();
			Attach(_transform);
			Engine.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		public int layer { get; set; }
		public string tag { get => _tag; set => _tag = value; }
		public bool CompareTag(string tag) => _tag == tag;
		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy => activeSelfFlag && !destroyed && (_transform.parent == null ? !asset : _transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) => Engine.AddComponent(this, type);

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy)
				{
					T c = t.gameObject.GetComponent<T>();
					if (c != null) return c;
				}
			return default(T);
		}

		internal IEnumerable<GameObject> Descendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in _transform.children.ToArray())
				foreach (GameObject g in child.gameObject.Descendants(includeInactive))
					yield return g;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.SendMessage(new[] { this }, methodName, value, options);

		public static GameObject Find(string name) => Engine.FindGameObject(name);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		/// <summary>
		/// Tags are plain strings here, so an undefined tag simply finds nothing and gives an empty
		/// array, while Unity throws a UnityException for a tag not defined in its tag manager.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.SceneObjects().Where(g => g.activeInHierarchy && g._tag == tag).ToArray();
	}

	public class Component : Object
	{
		internal GameObject go;
		internal int order;
		internal long serial;
		internal bool awoken, running, started;

		public GameObject gameObject => go;
		public Transform transform => go?._transform;
		public string tag { get => go.tag; set => go.tag = value; }
		public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
		public bool CompareTag(string tag) => go.CompareTag(tag);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

		internal virtual void EngineUpdate() { }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		public bool enabled
		{
			get => enabledFlag;
			set { if (enabledFlag != value) { enabledFlag = value; Engine.EnabledChanged(this); } }
		}
		public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null) => Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName, value, value != null, true), methodName);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.method == methodName);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			if (repeatRate <= 0.00001f) throw new UnityException("Invoke repeat rate has to be larger than 0.00001F)");
			Engine.Invoke(this, methodName, time, repeatRate);
		}
		public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);

		public static void print(object message) => Debug.Log(message);
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
