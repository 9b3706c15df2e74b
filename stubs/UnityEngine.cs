// Stand-in for the Unity engine: only the members that the game's scripts call. Objects, components and
// the script life cycle work as in Unity; frames are run by the host through Host.RunFrame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		/// <summary>
		/// Copies the object with its children and components; references inside the copy to parts of the
		/// original point at their copies, as for a prefab.
		/// </summary>
		public static GameObject Instantiate(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = clone(original, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				copyFields(pair.Key, pair.Value, map);
			if (copy.activeInHierarchy) copy.wake();
			return copy;
		}

		/// <summary>
		/// Disables the object at once; it leaves its parent at the next frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject go = (GameObject)obj;
			bool was = go.activeInHierarchy;
			go.destroyed = true;
			if (was) go.sleep();
			Host.later.Add(() => go.transform.parent = null);
		}

		static GameObject clone(GameObject go, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(go.name);
			copy._active = go._active;
			map[go] = copy;
			map[go.transform] = copy.transform;
			foreach (Component c in go.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = copy;
				if (c is Behaviour) ((Behaviour)n).enabled = ((Behaviour)c).enabled;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in go.transform.children)
			{
				Transform t = clone(child.gameObject, map).transform;
				t._parent = copy.transform;
				copy.transform.children.Add(t);
			}
			return copy;
		}

		// The engine's own fields (UnityEngine namespace) are not copied: the clone sets them.
		static void copyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t.Namespace != "UnityEngine"; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(to, copyValue(f.GetValue(from), map));
		}

		static object copyValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object) return map.TryGetValue((Object)v, out Object c) ? c : v;
			if (v is Array || (v is IList && v.GetType().IsGenericType))
			{
				IList list = (IList)v;
				IList n = v is Array ? (IList)((Array)v).Clone() : (IList)Activator.CreateInstance(v.GetType());
				for (int i = 0; i < list.Count; i++)
				{
					if (v is Array) n[i] = copyValue(list[i], map);
					else n.Add(copyValue(list[i], map));
				}
				return n;
			}
			// Serializable classes of the game and the UI kit (such as EventDelegate) are copied deep.
			if (v != null && v.GetType().IsClass && v.GetType().IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && v.GetType().Assembly != typeof(object).Assembly)
			{
				object n = RuntimeHelpers.GetUninitializedObject(v.GetType());
				copyFields(v, n, map);
				return n;
			}
			return v;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool _active = true;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy
		{
			get { return _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			_active = value;
			changed(was);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour && activeInHierarchy) ((MonoBehaviour)(object)c).wake();
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
				if (c is T) return c as T;
			return null;
		}

		/// <summary>
		/// Depth first, on active objects only.
		/// </summary>
		public T GetComponentInChildren<T>() where T : class
		{
			T found = activeInHierarchy ? GetComponent<T>() : null;
			for (int i = 0; found == null && i < transform.childCount; i++)
				found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
			return found;
		}

		/// <summary>
		/// Calls the method on every script of the object that has it, private ones too.
		/// </summary>
		public void SendMessage(string methodName)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				received |= c is MonoBehaviour && Host.invoke(c, methodName, new object[0]);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal void changed(bool was)
		{
			if (!was && activeInHierarchy) wake();
			else if (was && !activeInHierarchy) sleep();
		}

		// Awake and OnEnable of each script, then the children, while they stay active.
		internal void wake()
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) ((MonoBehaviour)c).wake();
			for (int i = 0; i < transform.childCount; i++)
				transform.GetChild(i).gameObject.wake();
		}

		internal void sleep()
		{
			// Scripts that got no OnEnable get no OnDisable, so every child can be asked.
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.sleep();
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) ((MonoBehaviour)c).sleep();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
	}

	public class Transform : Component
	{
		internal Transform _parent;
		internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return _parent; }
			set
			{
				bool was = gameObject.activeInHierarchy;
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
				gameObject.changed(was);
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		bool _awoken;
		bool _onEnabled;

		internal void wake()
		{
			if (!_awoken)
			{
				_awoken = true;
				Host.starts.Add(this);
				Host.invoke(this, "Awake", new object[0]);
			}
			if (enabled && !_onEnabled && gameObject.activeInHierarchy)
			{
				_onEnabled = true;
				Host.invoke(this, "OnEnable", new object[0]);
			}
		}

		internal void sleep()
		{
			if (!_onEnabled) return;
			_onEnabled = false;
			Host.invoke(this, "OnDisable", new object[0]);
		}

		/// <summary>
		/// Runs the routine up to its first yield; the frames resume it. An inactive object starts none.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
				return;
			}
			Host.Coroutine c = new Host.Coroutine { owner = this };
			c.stack.Push(routine);
			if (c.step()) Host.coroutines.Add(c);
		}
	}

	/// <summary>
	/// The host's side of the engine: it runs the frames.
	/// </summary>
	public static class Host
	{
		internal static List<MonoBehaviour> starts = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Action> later = new List<Action>();

		internal class Coroutine
		{
			internal MonoBehaviour owner;
			internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
			object _waiting;

			// False once the routine has ended, or its object is inactive or destroyed.
			internal bool step()
			{
				if (!owner.gameObject.activeInHierarchy) return false;
				if (_waiting is WWW && !((WWW)_waiting).isDone) return true;
				while (stack.Count > 0)
				{
					IEnumerator top = stack.Peek();
					if (!top.MoveNext()) { stack.Pop(); continue; }
					if (top.Current is IEnumerator) { stack.Push((IEnumerator)top.Current); continue; }
					_waiting = top.Current;
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// True while a Start, a coroutine or anything else waits on a frame.
		/// </summary>
		public static bool pending
		{
			get { return coroutines.Count > 0 || later.Count > 0 || starts.Exists(s => s.enabled && s.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// One frame: pending Starts, then the coroutines, then what else waits on frames. What this frame
		/// schedules waits for the next one.
		/// </summary>
		public static void RunFrame()
		{
			Coroutine[] running = coroutines.ToArray();
			Action[] waiting = later.ToArray();
			later.Clear();
			foreach (MonoBehaviour mb in starts.ToArray())
			{
				if (!mb.enabled || !mb.gameObject.activeInHierarchy) continue;
				starts.Remove(mb);
				invoke(mb, "Start", new object[0]);
			}
			foreach (Coroutine c in running)
				if (!c.step()) coroutines.Remove(c);
			foreach (Action a in waiting) a();
		}

		internal static MethodInfo method(Type type, string name, int args)
		{
			for (Type t = type; t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && (args < 0 || m.GetParameters().Length == args)) return m;
			return null;
		}

		internal static bool invoke(object target, string name, object[] args)
		{
			MethodInfo m = method(target.GetType(), name, args.Length);
			if (m == null) return false;
			m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			return true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		public static string bundleIdentifier = "com.example.carmenus";

		/// <summary>
		/// No scene is loaded here: the level asked for is printed and kept.
		/// </summary>
		public static void LoadLevel(string name)
		{
			Debug.Log("Application.LoadLevel: " + name);
			loadedLevelName = name;
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
	}

	public static class Mathf
	{
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
	}

	public static class Time { public static float timeScale = 1; }
	public static class Screen { public static bool showCursor = true; }

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class AudioClip : Object { }
	public class TextAsset : Object { public string text; }

	public static class Resources
	{
		/// <summary>
		/// Reads a text asset from the Resources folder beside the program; null when there is none.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } as T : null;
		}
	}

	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class HideInInspectorAttribute : Attribute { }
	public class WaitForEndOfFrame { }

	/// <summary>
	/// An HTTP GET started at once. When the environment variable WWW_SERVER holds an address, every
	/// request goes there, keeping its path and query.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Uri _uri;
		readonly Task<string> _download;

		public WWW(string url)
		{
			_uri = new Uri(url);
			string server = Environment.GetEnvironmentVariable("WWW_SERVER");
			_download = _client.GetStringAsync(string.IsNullOrEmpty(server) ? _uri : new Uri(new Uri(server), _uri.PathAndQuery));
		}

		public bool isDone { get { return _download.IsCompleted; } }
		public string error { get { return isDone && !_download.IsCompletedSuccessfully ? _download.Exception.InnerException.Message : null; } }
		public string text { get { return _download.IsCompletedSuccessfully ? _download.Result : ""; } }
		public Texture2D texture { get { return new Texture2D { name = Path.GetFileName(_uri.AbsolutePath) }; } }
	}
}
