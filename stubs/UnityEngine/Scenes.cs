// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are host-registered builders run by Engine.
using System;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// (none)
	/// </summary>
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly string _name;
		public string name => _name ?? "";
		public int buildIndex { get; }
		internal Scene(string name, int buildIndex) { _name = name; this.buildIndex = buildIndex; }
		public static bool operator ==(Scene a, Scene b) => a.name == b.name && a.buildIndex == b.buildIndex;
		public static bool operator !=(Scene a, Scene b) => !(a == b);
		public override bool Equals(object o) => o is Scene s && s == this;
		public override int GetHashCode() => buildIndex;
	}

	public class SceneManager
	{
		internal static Scene active;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		public static Scene GetActiveScene() => active;
		public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName, null);
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			return Engine.RequestLoad(sceneName, op) ? op : null;
		}

		internal static void Raise(Scene old)
		{
			foreach (Delegate d in activeSceneChanged?.GetInvocationList() ?? new Delegate[0])
				try { ((Action<Scene, Scene>)d)(old, active); } catch (Exception e) { Debug.LogException(e); }
			foreach (Delegate d in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
				try { ((Action<Scene, LoadSceneMode>)d)(active, LoadSceneMode.Single); } catch (Exception e) { Debug.LogException(e); }
		}

		internal static void Reset() { active = default(Scene); sceneLoaded = null; activeSceneChanged = null; }
	}
}
