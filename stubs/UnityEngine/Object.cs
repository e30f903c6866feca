// Stands in for UnityEngine.Object, HideFlags and the SerializeField / HideInInspector attributes.
// A plain C# object with a name; Destroy, Instantiate and the finds are carried out by Engine. Once
// Engine has destroyed an Object it is false and == null, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		DontSave = 52
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		// A component's name is its GameObject's, as in Unity.
		public string name
		{
			get
			{
				return this is Component c && c.go is not null ? c.go.name : objectName;
			}
			set
			{
				if (this is Component c && c.go is not null)
					c.go.name = value;
				else
					objectName = value;
			}
		}

		public HideFlags hideFlags { get; set; }

		public static void Destroy(Object obj)
		{
			Engine.ScheduleDestroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			Engine.ScheduleDestroy(obj, t);
		}

		// Marks the root of the object's hierarchy as kept across scene loads.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.go;
			if (g is null)
				return;
			Transform t = g.transform;
			while (t.parentTr is not null)
				t = t.parentTr;
			t.go.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Clone(original, null, false, default(Vector3), default(Quaternion));
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Engine.Clone(original, parent, false, default(Vector3), default(Quaternion));
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Engine.Clone(original, null, true, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Engine.Clone(original, parent, true, position, rotation);
		}

		// Components of live objects that are active in the hierarchy, in creation order.
		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject g in Engine.objects)
				if (!g.destroyed && g.live && g.activeInHierarchy)
					foreach (Component c in g.components)
						if (!c.destroyed && c is T t)
							found.Add(t);
			return found.ToArray();
		}

		// The copy that Instantiate makes of an Object that is neither a GameObject nor a component.
		internal virtual Object Copy()
		{
			return (Object)MemberwiseClone();
		}

		public static implicit operator bool(Object o)
		{
			return o is not null && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (a is null || b is null)
				return !(a is null ? b : a);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}
}
