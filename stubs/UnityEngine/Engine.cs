// Stands in for the Unity player itself: it knows every object, sends the life-cycle messages
// (found by name with reflection, any visibility), runs the frame loop at a fixed 1/30 s a frame
// and loads the scenes that the host registers, building them and waking what they hold. Prefabs
// are objects kept out of play until cloned. The host and the tests drive it; nothing here waits
// on the wall clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		internal const float FrameTime = 1f / 30f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<string, GameObject>> prefabs = new List<KeyValuePair<string, GameObject>>();
		internal static int frame, activeScene = -1;
		internal static double time, unscaledTime;
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		static readonly List<Component> built = new List<Component>();
		static readonly List<string> errors = new List<string>();
		static int nextId, building, pendingScene = -1;
		static double fixedDue;

		// Every error logged since the last Reset: Debug.LogError lines and the exceptions caught
		// from the game's messages and coroutines.
		public static IReadOnlyList<string> Errors
		{
			get { return errors; }
		}

		// Build order is registration order.
		public static void RegisterScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		// A prefab root: it and what is parented under it stay out of play until cloned.
		public static GameObject NewPrefab(string name)
		{
			GameObject g = new GameObject(name);
			g.isPrefab = true;
			return g;
		}

		// What Resources.Load<GameObject>(resourcesPath) returns.
		public static void RegisterPrefab(string resourcesPath, GameObject prefab)
		{
			int i = prefabs.FindIndex(p => p.Key == resourcesPath);
			KeyValuePair<string, GameObject> entry = new KeyValuePair<string, GameObject>(resourcesPath, prefab);
			if (i >= 0)
				prefabs[i] = entry;
			else
				prefabs.Add(entry);
		}

		// One frame: Start where due, FixedUpdate, Update, coroutines, LateUpdate, end-of-frame
		// coroutines, then the destroys that are due and a scene load asked for.
		public static void Step()
		{
			if (pendingScene >= 0)
				LoadPending();
			frame++;
			unscaledTime += FrameTime;
			time += FrameTime * Time.timeScale;
			Input.NewFrame();
			List<MonoBehaviour> running = Running();
			foreach (MonoBehaviour b in running)
				if (b.onEnabled && !b.started)
				{
					b.started = true;
					if (Send(b, Messages(b).Start, null) is IEnumerator routine)
						StartCoroutine(b, routine, null);
				}
			fixedDue = Math.Min(fixedDue + FrameTime * Time.timeScale, FrameTime * 10);
			for (; fixedDue >= FrameTime * 0.999f; fixedDue -= FrameTime)
				Each(running, m => m.FixedUpdate);
			Each(running, m => m.Update);
			RunCoroutines(false);
			Each(running, m => m.LateUpdate);
			RunCoroutines(true);
			DestroyDue();
			if (pendingScene >= 0)
				LoadPending();
		}

		// Steps until that much unscaled time has passed.
		public static void Run(float seconds)
		{
			for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-3); n > 0; n--)
				Step();
		}

		public static void Quit()
		{
			Broadcast(m => m.Quit, null);
		}

		public static void Focus(bool focus)
		{
			Broadcast(m => m.Focus, focus);
		}

		public static void Pause(bool pause)
		{
			Broadcast(m => m.Pause, pause);
		}

		// Forgets every object, scene, prefab, pending load and destroy, coroutine, input state and
		// cached PlayerPrefs; time back to 0, timeScale 1.
		public static void Reset()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components)
				{
					c.destroyed = true;
					c.onEnabled = false;
				}
			}
			objects.Clear();
			prefabs.Clear();
			scenes.Clear();
			doomed.Clear();
			built.Clear();
			coroutines.Clear();
			errors.Clear();
			building = frame = endPhases = 0;
			pendingScene = activeScene = -1;
			time = unscaledTime = fixedDue = 0;
			Time.timeScale = 1f;
			Input.Clear();
			PlayerPrefs.Forget();
			Application.LastOpenedUrl = null;
		}

		// Every live component of that type, on active objects or not.
		public static T[] FindAll<T>()
		{
			List<T> found = new List<T>();
			foreach (GameObject g in objects)
				if (g.live)
					foreach (Component c in g.components)
						if (!c.destroyed && c is T t)
							found.Add(t);
			return found.ToArray();
		}

		internal static int Register(GameObject g)
		{
			objects.Add(g);
			return nextId++;
		}

		internal static void LogError(string message)
		{
			errors.Add(message);
		}

		internal static void LogException(Exception e)
		{
			Debug.LogError(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
		}

		// Scenes

		internal static int SceneIndex(string name)
		{
			return scenes.FindIndex(s => s.Key == name);
		}

		internal static string SceneName(int index)
		{
			return index >= 0 && index < scenes.Count ? scenes[index].Key : "";
		}

		internal static void RequestLoad(int index)
		{
			if (index < 0 || index >= scenes.Count)
				Debug.LogError("Scene " + index + " couldn't be loaded: it is not registered");
			else
				pendingScene = index;
		}

		// Destroys what is not kept, builds the new scene with waking held back, fills the blanks of
		// the components made, then wakes every live object in creation order.
		static void LoadPending()
		{
			int index = pendingScene;
			pendingScene = -1;
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.parentTr is null && !g.keep && !g.isPrefab)
					DestroyNow(g);
			objects.RemoveAll(g => g.destroyed);
			activeScene = index;
			building++;
			try
			{
				scenes[index].Value();
				for (int i = 0; i < built.Count; i++)
					if (!built[i].destroyed)
						FillBlanks(built[i]);
			}
			finally
			{
				built.Clear();
				building = 0;
			}
			foreach (GameObject g in objects.ToArray())
				if (g.live && g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						if (g.activeInHierarchy)
							Activate(c);
			// What destroyed itself on waking (a second copy of a kept singleton) goes before its Start.
			DestroyDue();
		}

		// Components and their life

		internal static bool IsEngineComponent(Type t)
		{
			return t.Assembly == typeof(Component).Assembly && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract
				&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && !typeof(Transform).IsAssignableFrom(t);
		}

		internal static Component Add(GameObject g, Type type)
		{
			if (g.destroyed || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || typeof(Transform).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: cannot add " + type + " to " + g.name);
				return null;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = g;
			g.components.Add(c);
			if (building > 0)
				built.Add(c);
			else if (g.live)
			{
				c.blanksDone = true;
				if (g.activeInHierarchy)
					Activate(c);
			}
			return c;
		}

		// Awake once, then OnEnable if enabled and still active.
		static void Activate(Component c)
		{
			if (c.destroyed)
				return;
			if (!c.awake)
			{
				c.awake = true;
				Send(c, Messages(c).Awake, null);
			}
			if (c is Behaviour b && b.isEnabled && !c.onEnabled && !c.destroyed && c.go.activeInHierarchy)
			{
				c.onEnabled = true;
				Send(c, Messages(c).OnEnable, null);
			}
		}

		static void Deactivate(Component c, bool stopCoroutines)
		{
			if (c.onEnabled)
			{
				c.onEnabled = false;
				Send(c, Messages(c).OnDisable, null);
			}
			if (stopCoroutines && c is MonoBehaviour b)
				StopCoroutines(b, null, null);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.isEnabled)
				Deactivate(b, false);
			else if (b.awake && b.go is not null && b.go.live && b.go.activeInHierarchy)
				Activate(b);
		}

		// After SetActive or SetParent: wakes / enables what became active (unless a scene is being
		// built: it wakes at the end), disables what became inactive and ends its coroutines.
		internal static void ActiveChanged(GameObject g, bool was)
		{
			bool now = g.activeInHierarchy;
			if (was == now || !g.live || (now && building > 0))
				return;
			foreach (GameObject o in Tree(g, true))
				foreach (Component c in o.components.ToArray())
					if (!now)
						Deactivate(c, true);
					else if (o.activeInHierarchy)
						Activate(c);
		}

		// The object and its descendants depth first; with activeOnly, not below an inactive child.
		internal static List<GameObject> Tree(GameObject root, bool activeOnly)
		{
			List<GameObject> list = new List<GameObject>();
			AddTree(root, activeOnly, list);
			return list;
		}

		static void AddTree(GameObject g, bool activeOnly, List<GameObject> list)
		{
			list.Add(g);
			foreach (Transform t in g.transform.children)
				if (!activeOnly || t.go.activeSelf)
					AddTree(t.go, activeOnly, list);
		}

		static List<MonoBehaviour> Running()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in objects)
				if (g.activeInHierarchy && g.live)
					foreach (Component c in g.components)
						if (c.onEnabled && c is MonoBehaviour b && Messages(b).frame)
							list.Add(b);
			return list;
		}

		static void Each(List<MonoBehaviour> running, Func<Msgs, MethodInfo> pick)
		{
			foreach (MonoBehaviour b in running)
				if (b.onEnabled && b.started)
					Send(b, pick(Messages(b)), null);
		}

		static void Broadcast(Func<Msgs, MethodInfo> pick, object arg)
		{
			foreach (GameObject g in objects.ToArray())
				if (g.live)
					foreach (Component c in g.components.ToArray())
						if (c.awake && !c.destroyed)
							Send(c, pick(Messages(c)), arg);
		}

		internal static void SendMessage(GameObject g, string name, bool hasArg, object value)
		{
			foreach (Component c in g.components.ToArray())
				if (!c.destroyed && c is MonoBehaviour)
					Send(c, Pick(Methods(c.GetType(), name), hasArg, value), value);
		}

		// Destroying

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj is not null && !obj.destroyed)
				doomed.Add(new KeyValuePair<Object, double>(obj, time + t));
		}

		static void DestroyDue()
		{
			for (int round = 0; round < 10; round++)
			{
				List<Object> due = new List<Object>();
				doomed.RemoveAll(d =>
				{
					if (d.Value > time + 1e-6)
						return false;
					due.Add(d.Key);
					return true;
				});
				if (due.Count == 0)
					break;
				foreach (Object o in due)
					DestroyNow(o);
			}
			objects.RemoveAll(g => g.destroyed);
		}

		// OnDisable where enabled, coroutines ended, OnDestroy where awake; a GameObject takes its
		// children with it.
		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject g)
			{
				List<GameObject> tree = Tree(g, false);
				foreach (GameObject o in tree)
					foreach (Component c in o.components.ToArray())
						Deactivate(c, true);
				foreach (GameObject o in tree)
					foreach (Component c in o.components.ToArray())
						if (c.awake && !c.destroyed)
							Send(c, Messages(c).OnDestroy, null);
				foreach (GameObject o in tree)
				{
					o.destroyed = true;
					foreach (Component c in o.components)
						c.destroyed = true;
				}
				g.transform.Attach(null);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the Transform of " + obj.name + " is not allowed: destroy its GameObject");
			else if (obj is Component c)
			{
				Deactivate(c, true);
				if (c.awake)
					Send(c, Messages(c).OnDestroy, null);
				c.destroyed = true;
				c.go?.components.Remove(c);
			}
			else
				obj.destroyed = true;
		}

		// Messages

		internal sealed class Msgs
		{
			internal MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, Pause, Focus, Quit;
			internal bool frame;
		}

		static readonly Dictionary<Type, Msgs> msgs = new Dictionary<Type, Msgs>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		static Msgs Messages(Component c)
		{
			Type t = c.GetType();
			if (!msgs.TryGetValue(t, out Msgs m))
			{
				m = new Msgs
				{
					Awake = Message(t, "Awake"),
					OnEnable = Message(t, "OnEnable"),
					Start = Message(t, "Start"),
					FixedUpdate = Message(t, "FixedUpdate"),
					Update = Message(t, "Update"),
					LateUpdate = Message(t, "LateUpdate"),
					OnDisable = Message(t, "OnDisable"),
					OnDestroy = Message(t, "OnDestroy"),
					Pause = Message(t, "OnApplicationPause"),
					Focus = Message(t, "OnApplicationFocus"),
					Quit = Message(t, "OnApplicationQuit")
				};
				m.frame = m.Start != null || m.FixedUpdate != null || m.Update != null || m.LateUpdate != null;
				msgs[t] = m;
			}
			return m;
		}

		static MethodInfo Message(Type t, string name)
		{
			MethodInfo[] found = Methods(t, name);
			return found.Length > 0 ? found[0] : null;
		}

		// Instance methods of that name with at most one parameter, on the type and its bases, the
		// most derived first.
		internal static MethodInfo[] Methods(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			if (!methods.TryGetValue(key, out MethodInfo[] found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
							list.Add(m);
				methods[key] = found = list.ToArray();
			}
			return found;
		}

		// With an argument, a method taking it; else one without parameters; else the first.
		static MethodInfo Pick(MethodInfo[] found, bool hasArg, object arg)
		{
			if (hasArg)
				foreach (MethodInfo m in found)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
						return m;
				}
			foreach (MethodInfo m in found)
				if (m.GetParameters().Length == 0)
					return m;
			return found.Length > 0 ? found[0] : null;
		}

		// Calls a game message; what it throws is logged, as Unity does, and the caller goes on.
		internal static object Send(Component c, MethodInfo m, object arg)
		{
			if (m == null)
				return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
				args = new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				LogException(e);
				return null;
			}
		}
	}
}
