// Stand-in for the Unity engine (UnityEngine core), stand-in-only API: the frame loop the host drives, scene builders,
// script execution order, object registry, lifecycle messages, coroutines, Invoke, cloning for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// A frame loop the host advances with Step or Run, imitating Unity's player loop over shared
	/// static state: an object registry, an update list sorted by execution order, coroutines,
	/// timed invokes and pending destroys. Each Step loads any requested scene, then runs queued
	/// actions, Start, FixedUpdate passes, Update, coroutines, invokes, engine updates, LateUpdate,
	/// destroys and end-of-frame coroutines. Messages are found by name through cached reflection,
	/// and their exceptions are logged rather than thrown. Scene builds and Instantiate hold back
	/// Awake until the whole tree exists, and Reset clears all state between runs.
	/// </summary>
	public static class Engine
	{
		class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> updateList = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		static readonly List<string> sceneNames = new List<string>();
		static readonly List<Action> later = new List<Action>();
		static readonly List<Component> deferred = new List<Component>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int deferDepth;
		static long serial;
		static string pendingScene;
		static AsyncOperation pendingOp;

		// Host API
		public static void RegisterScene(string name, Action build) { scenes[name] = build; sceneNames.Remove(name); sceneNames.Add(name); }
		public static void SetExecutionOrder(Type type, int order)
		{
			executionOrder[type] = order;
			foreach (Component c in updateList.Where(c => c.GetType() == type).ToList()) { updateList.Remove(c); c.order = order; Insert(c); }
		}
		public static GameObject Prefab(string name) => new GameObject(name) { asset = true };
		/// <summary>
		/// Runs a whole number of frames: seconds divided by Time.frameStep, rounded, so Run(1)
		/// with a step of 0.02 gives 50 Steps, and a span under half a step runs none.
		/// </summary>
		public static void Run(float seconds) { for (int i = Mathf.RoundToInt(seconds / Time.frameStep); i > 0; i--) Step(); }

		public static void Step()
		{
			LoadPending();
			Time.BeginFrame();
			foreach (Action a in later.ToArray()) { later.Remove(a); Guard(a); }
			RunStarts();
			while (Time.NextFixedStep())
			{
				Time.inFixedStep = true;
				Broadcast("FixedUpdate");
				Time.inFixedStep = false;
			}
			Broadcast("Update");
			Resume(co => ReadyAfterUpdate(co));
			RunInvokes();
			foreach (Component c in updateList.ToArray())
				if (!c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabledFlag)) Guard(c.EngineUpdate);
			Broadcast("LateUpdate");
			ProcessDestroys();
			Resume(co => co.wait is WaitForEndOfFrame);
			ProcessDestroys();
			// Loading takes no time here, unlike Unity, where progress climbs while the scene
			// loads: a pending asynchronous load reports 0.9 at the end of its first Step, and if
			// activation is allowed the LoadPending just below loads it in that same Step.
			if (pendingOp != null && !pendingOp.isDone) pendingOp.progress = 0.9f;
			LoadPending();
			PlayerPrefs.Flush();
		}

		public static void Reset()
		{
			foreach (GameObject g in objects.Where(g => g._transform._parent == null).ToList()) DestroyNow(g);
			objects.Clear(); updateList.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
			executionOrder.Clear(); scenes.Clear(); sceneNames.Clear(); later.Clear(); deferred.Clear();
			deferDepth = 0; pendingScene = null; pendingOp = null;
			SceneManager.Reset();
			Time.Reset();
			// Reseeding with 0 gives the same random sequence after every Reset, whereas Unity
			// seeds differently on each start.
			Random.InitState(0);
			Resources.registry.Clear();
			Resources.blanks.Clear();
			PlayerPrefs.Reload();
			Application.Reset();
			Physics2D.Reset();
			Input.Reset();
		}

		internal static void Later(Action a) => later.Add(a);

		// Objects
		internal static void Register(GameObject g) => objects.Add(g);
		internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g._transform.root.gameObject.asset).ToArray();
		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject g in SceneObjects())
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}
		internal static GameObject FindGameObject(string path)
		{
			bool rooted = path.StartsWith("/");
			string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
			foreach (GameObject g in SceneObjects())
			{
				if (g.name != parts[0] || (rooted && g._transform._parent != null)) continue;
				Transform t = parts.Length > 1 ? g._transform.Find(parts[1]) : g._transform;
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		static int OrderOf(Type t) => executionOrder.TryGetValue(t, out int o) ? o : 0;
		static void Insert(Component c)
		{
			int i = updateList.Count;
			while (i > 0 && updateList[i - 1].order > c.order) i--;
			updateList.Insert(i, c);
		}
		static T Attach<T>(GameObject g, T c) where T : Component
		{
			c.serial = ++serial;
			c.order = OrderOf(c.GetType());
			g.Attach(c);
			if (!(c is Transform)) Insert(c);
			return c;
		}

		internal static Component AddComponent(GameObject g, Type type)
		{
			if (g.destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { r.m_Type0, r.m_Type1 })
					if (t != null && !t.IsAbstract && g.GetComponent(t) == null) AddComponent(g, t);
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type.IsInstanceOfType(g._transform)) return g._transform;
				ReplaceTransform(g, (Transform)Activator.CreateInstance(type, true));
				return g._transform;
			}
			Component c = Attach(g, (Component)Activator.CreateInstance(type, true));
			if (g.activeInHierarchy) Awaken(c);
			return c;
		}

		static void ReplaceTransform(GameObject g, Transform n)
		{
			Transform old = g._transform;
			n.CopyFrom(old);
			n._parent = old._parent;
			if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = n;
			n.children = old.children;
			foreach (Transform c in n.children) c._parent = n;
			g.components[g.components.IndexOf(old)] = n;
			n.go = g;
			n.serial = ++serial;
			g._transform = n;
			old.destroyed = true;
		}

		// Lifecycle
		static void BeginDefer() => deferDepth++;
		static void EndDefer()
		{
			if (--deferDepth > 0) return;
			var list = deferred.OrderBy(c => c.order).ThenBy(c => c.serial).ToList();
			deferred.Clear();
			foreach (Component c in list) if (!c.destroyed && c.go.activeInHierarchy) Awaken(c);
		}

		static void Awaken(Component c)
		{
			// While a scene build or Instantiate is running, Awake and OnEnable wait in deferred;
			// EndDefer then sends them sorted by execution order and creation serial, so each
			// component of the new tree exists before any Awake runs.
			if (deferDepth > 0) { if (!c.awoken && !deferred.Contains(c)) deferred.Add(c); return; }
			if (!c.awoken)
			{
				c.awoken = true;
				if (c is MonoBehaviour) Send(c, "Awake");
				if (c.destroyed || !c.go.activeInHierarchy) return;
			}
			if (!c.running && (!(c is Behaviour b) || b.enabledFlag))
			{
				c.running = true;
				if (c is MonoBehaviour) Send(c, "OnEnable");
			}
		}

		static void Activate(GameObject root)
		{
			foreach (GameObject g in root.Descendants(false).ToList())
				foreach (Component c in g.components.ToArray())
					if (!c.destroyed && g.activeInHierarchy) Awaken(c);
		}

		static void Deactivate(GameObject root)
		{
			foreach (GameObject g in root.Descendants(true).ToList())
				foreach (Component c in g.components.ToArray())
					Disable(c);
		}

		static void Disable(Component c)
		{
			if (c is MonoBehaviour mb) StopCoroutines(mb, co => true);
			if (!c.running) return;
			c.running = false;
			if (c is MonoBehaviour) Send(c, "OnDisable");
		}

		internal static void ActiveChanged(GameObject g, bool wasActive)
		{
			bool now = g.activeInHierarchy;
			if (now && !wasActive) Activate(g);
			else if (!now && wasActive) Deactivate(g);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.destroyed || !b.go.activeInHierarchy) return;
			if (b.enabledFlag) Awaken(b);
			else if (b.running)
			{
				b.running = false;
				if (b is MonoBehaviour) Send(b, "OnDisable");
			}
		}

		static void RunStarts()
		{
			// Repeats up to 100 passes, so a component that becomes ready during another's Start
			// still gets its own Start in this frame.
			for (int pass = 0; pass < 100; pass++)
			{
				var ready = updateList.Where(c => c is MonoBehaviour && c.running && !c.started && !c.destroyed).ToList();
				if (ready.Count == 0) return;
				foreach (Component c in ready)
				{
					if (c.started || !c.running || c.destroyed) continue;
					c.started = true;
					Send(c, "Start");
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (Component c in updateList.ToArray())
				if (c.started && c.running && !c.destroyed && c.go.activeInHierarchy && Find(c.GetType(), message) != null) Send(c, message);
		}

		// Destruction
		internal static void ScheduleDestroy(Object obj, float t) => pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));

		static void ProcessDestroys()
		{
			foreach (var p in pendingDestroy.ToArray())
				if (Time.time >= p.Value)
				{
					pendingDestroy.Remove(p);
					if (p.Key) DestroyNow(p.Key);
				}
		}

		internal static void DestroyNow(Object obj)
		{
			switch (obj)
			{
				case GameObject g:
					var all = g.Descendants(true).ToList();
					var comps = all.SelectMany(x => x.components).ToList();
					foreach (Component c in comps) Disable(c);
					foreach (Component c in comps) if (c.awoken && c is MonoBehaviour) Send(c, "OnDestroy");
					foreach (Component c in comps) Forget(c);
					foreach (GameObject x in all) { x.destroyed = true; objects.Remove(x); }
					g._transform._parent?.children.Remove(g._transform);
					break;
				case Transform t:
					Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
					break;
				case Component c:
					Disable(c);
					if (c.awoken && c is MonoBehaviour) Send(c, "OnDestroy");
					Forget(c);
					c.go.components.Remove(c);
					break;
				case ScriptableObject so:
					Send(so, "OnDisable");
					Send(so, "OnDestroy");
					so.destroyed = true;
					break;
				default:
					obj.destroyed = true;
					break;
			}
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			updateList.Remove(c);
			if (c is MonoBehaviour mb) { StopCoroutines(mb, co => true); CancelInvoke(mb, null); }
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.go;
			if (g == null) return;
			if (g._transform._parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			g.persistent = true;
		}

		// Messages
		internal static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type k = type; m == null && k != null && k != typeof(MonoBehaviour) && k != typeof(ScriptableObject); k = k.BaseType)
				m = k.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
			return methods[(type, name)] = m;
		}

		internal static object Send(Object target, string name, object arg = null) => Call(target, name, arg, arg != null, false);

		internal static object Call(Object target, string name, object arg, bool hasArg, bool wantEnumerator)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null)
			{
				if (wantEnumerator) throw new UnityException("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { hasArg || !ps[0].ParameterType.IsValueType ? arg : Activator.CreateInstance(ps[0].ParameterType) };
			object result = null;
			try { result = m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			if (!wantEnumerator && result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, null);
			return result;
		}

		internal static void SendMessage(GameObject[] targets, string name, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (GameObject g in targets)
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed && Find(c.GetType(), name) != null) { found = true; Send(c, name, value); }
			}
			if (!found && options == SendMessageOptions.RequireReceiver && targets.Length > 0)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void SendToAll(string name, object arg = null)
		{
			foreach (Component c in updateList.ToArray())
				if (c is MonoBehaviour && c.running && !c.destroyed && Find(c.GetType(), name) != null) Send(c, name, arg);
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, method = method };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			if (co.finished) return;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (co.finished) return;
			if (!more) { Finish(co); return; }
			object y = co.routine.Current;
			co.wait = y;
			co.waitFrame = Time.frameCount;
			co.child = null;
			if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
			else if (y is Coroutine c) { if (c.finished) co.wait = null; else c.waiters.Add(co); }
			else if (y is IEnumerator e)
			{
				var child = new Coroutine { owner = co.owner, routine = e };
				co.wait = co.child = child;
				child.waiters.Add(co);
				coroutines.Add(child);
				Advance(child);
			}
		}

		static void Finish(Coroutine co)
		{
			co.finished = true;
			coroutines.Remove(co);
			foreach (Coroutine w in co.waiters.ToArray()) if (!w.finished && w.wait == co) Advance(w);
		}

		static bool ReadyAfterUpdate(Coroutine co)
		{
			if (co.waitFrame >= Time.frameCount) return false;
			switch (co.wait)
			{
				case WaitForSeconds _: return Time.time >= co.waitUntil;
				case AsyncOperation op: return op.isDone;
				case Coroutine _: case WaitForEndOfFrame _: return false;
				default: return true;
			}
		}

		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.finished) continue;
				if (co.owner.destroyed) { Stop(co); continue; }
				if (ready(co)) Advance(co);
			}
		}

		static void Stop(Coroutine co)
		{
			co.finished = true;
			coroutines.Remove(co);
			if (co.child != null) Stop(co.child);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList()) Stop(co);
		}

		// Invoke
		internal static void Invoke(MonoBehaviour owner, string method, float time, float rate)
		{
			if (Find(owner.GetType(), method) == null) { Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called."); return; }
			invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.OrderBy(i => i.at).ToList())
			{
				if (!invokes.Contains(i) || Time.time < i.at) continue;
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (i.rate > 0) i.at += i.rate;
				else invokes.Remove(i);
				Send(i.owner, i.method);
			}
		}

		// Scenes
		internal static bool RequestLoad(string name, AsyncOperation op)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return false;
			}
			if (op == null) pendingScene = name;
			else { op.scene = name; pendingOp = op; }
			return true;
		}

		static void LoadPending()
		{
			if (pendingScene != null) { string s = pendingScene; pendingScene = null; Load(s); }
			if (pendingOp != null && pendingOp.allowSceneActivation && pendingOp.progress >= 0.9f)
			{
				AsyncOperation op = pendingOp;
				pendingOp = null;
				Load(op.scene);
				op.progress = 1f;
				op.isDone = true;
			}
		}

		static void Load(string name)
		{
			foreach (GameObject g in objects.Where(g => g._transform._parent == null && !g.persistent && !g.asset && !g.destroyed).ToList()) DestroyNow(g);
			string canonical = scenes.Keys.First(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
			Scene old = SceneManager.active;
			SceneManager.active = new Scene(canonical, sceneNames.IndexOf(canonical));
			BeginDefer();
			try { Guard(scenes[canonical]); }
			finally { EndDefer(); }
			SceneManager.Raise(old);
			SendToAll("OnLevelWasLoaded", SceneManager.active.buildIndex);
			ProcessDestroys();
		}

		// Instantiate
		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (!(original is GameObject) && !(original is Component))
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject) { Send(copy, "Awake"); Send(copy, "OnEnable"); }
				return copy;
			}
			GameObject src = original as GameObject ?? ((Component)original).go;
			BeginDefer();
			try
			{
				GameObject dst = CloneTree(src, map);
				dst.name = src.name + "(Clone)";
				foreach (var pair in map.ToList())
					if (pair.Key is Component a && !(a is Transform)) CopyFields(a, pair.Value, map, 0);
				Transform t = dst._transform, s = src._transform;
				if (parent != null) { t._parent = parent; parent.children.Add(t); }
				// A position needs a rotation too: rotation.Value is read whenever position has a
				// value.
				if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
				else if (parent == null || worldSpace) { t.position = s.position; t.rotation = s.rotation; }
			}
			finally { EndDefer(); }
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			dst.activeSelfFlag = src.activeSelfFlag;
			if (src._transform is RectTransform sr)
			{
				ReplaceTransform(dst, new RectTransform { anchorMin = sr.anchorMin, anchorMax = sr.anchorMax, pivot = sr.pivot, sizeDelta = sr.sizeDelta });
			}
			dst._transform.CopyFrom(src._transform);
			map[src] = dst;
			map[src._transform] = dst._transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = Attach(dst, (Component)Activator.CreateInstance(c.GetType(), true));
				if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
				map[c] = n;
				deferred.Add(n);
			}
			foreach (Transform child in src._transform.children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc._transform._parent = dst._transform;
				dst._transform.children.Add(cc._transform);
			}
			return dst;
		}

		static readonly Assembly stubs = typeof(Object).Assembly;
		static readonly HashSet<Type> bases = new HashSet<Type> { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Transform), typeof(ScriptableObject), typeof(Object), typeof(object), typeof(ValueType) };

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type k = src.GetType(); k != null && !bases.Contains(k); k = k.BaseType)
			{
				bool stub = k.Assembly == stubs;
				foreach (FieldInfo f in k.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!stub && (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(object).Assembly || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.Assembly == stubs || (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			Type t = v.GetType();
			// A reference to an object inside the cloned tree is remapped to its copy; any other
			// object is shared, so a clone whose script points at its own child points at the new
			// child.
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Assembly == stubs)) return v;
			if (depth > 10) return null;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (v is IList list && t.IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object x in list) n.Add(CopyValue(x, map, depth + 1));
				return n;
			}
			if (v is IDictionary dict && t.IsGenericType)
			{
				var n = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in dict) n[e.Key] = CopyValue(e.Value, map, depth + 1);
				return n;
			}
			if (t.Assembly == typeof(object).Assembly || !((t.Attributes & TypeAttributes.Serializable) != 0 || t.Assembly == stubs)) return v;
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}
}
