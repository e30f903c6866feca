// Stands in for UnityEngine.GameObject: a named list of components whose first is its transform
// (always a RectTransform). Activation, AddComponent and SendMessage go through Engine, which
// sends the life-cycle messages; GameObject.Find looks through the live, active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly int id;
		internal bool isPrefab, keep;
		readonly Transform tr;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			tr = new RectTransform();
			tr.go = this;
			components.Add(tr);
			id = Engine.Register(this);
		}

		public Transform transform
		{
			get { return tr; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public int layer { get; set; }

		public bool activeSelf { get; internal set; } = true;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = tr; t is not null; t = t.parentTr)
					if (!t.go.activeSelf)
						return false;
				return true;
			}
		}

		// Not destroyed and not part of a prefab.
		internal bool live
		{
			get
			{
				if (destroyed)
					return false;
				Transform t = tr;
				while (t.parentTr is not null)
					t = t.parentTr;
				return !t.go.isPrefab;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			bool was = activeInHierarchy;
			activeSelf = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Engine.Add(this, typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return Engine.Add(this, componentType);
		}

		public T GetComponent<T>()
		{
			return (T)(object)Get(typeof(T));
		}

		// The first component of that type (or deriving from it, or implementing it). An engine
		// component that the object lacks is added blank, standing for the scene's one.
		internal Component Get(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return Engine.IsEngineComponent(type) ? Engine.Add(this, type) : null;
		}

		// Depth first through this object and its children; only active ones unless asked.
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			if (includeInactive || activeInHierarchy)
				foreach (GameObject g in Engine.Tree(this, !includeInactive))
					foreach (Component c in g.components)
						if (!c.destroyed && c is T t)
							found.Add(t);
			return found.ToArray();
		}

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName, false, null);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.SendMessage(this, methodName, true, value);
		}

		// A live, active object by name, or by path ("A/B": B whose parent is A; "/A": a root).
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in Engine.objects)
			{
				if (!g.live || !g.activeInHierarchy)
					continue;
				Transform t = g.tr;
				int i = parts.Length - 1;
				while (i >= 0 && t is not null && t.go.name == parts[i])
				{
					t = t.parentTr;
					i--;
				}
				if (i < 0 && (!rooted || t is null))
					return g;
			}
			return null;
		}
	}
}
