// Stands in for Unity's Instantiate and for the content of scenes and prefabs that is not written
// here. Instantiate copies an object, its children and their components field by field (the
// fields Unity would serialize; every field of a stand-in component), pointing what referred
// inside the original at the clone. Blanks: serialized engine-typed fields left null by the
// host's scene or prefab get a blank child, component or asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class Engine
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, List<KeyValuePair<FieldInfo, bool>>> fieldCache = new Dictionary<Type, List<KeyValuePair<FieldInfo, bool>>>();

		internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original is null || original.destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src is null)
			{
				Object copy = original.Copy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			// A prefab made outside a scene build (or anything built and not yet filled) first gets its blanks.
			foreach (GameObject o in Tree(src, false))
				foreach (Component c in o.components.ToArray())
					FillBlanks(c);
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(src, map, pairs);
			root.name = src.name + "(Clone)";
			Transform rt = root.transform, st = src.transform;
			rt.Attach(parent);
			if (placed)
			{
				rt.position = position;
				rt.rotation = rotation;
			}
			else if (parent is null)
			{
				rt.lp = st.position;
				rt.lr = st.rotation;
			}
			foreach (KeyValuePair<Component, Component> p in pairs)
				foreach (KeyValuePair<FieldInfo, bool> f in Fields(p.Key.GetType()))
					f.Key.SetValue(p.Value, Remap(f.Key.GetValue(p.Key), map, !f.Value, 0));
			if (building == 0 && root.live && root.activeInHierarchy)
				foreach (GameObject o in Tree(root, true))
					foreach (Component c in o.components.ToArray())
						if (o.activeInHierarchy)
							Activate(c);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject g = new GameObject(src.name);
			g.activeSelf = src.activeSelf;
			g.layer = src.layer;
			g.hideFlags = src.hideFlags;
			map[src] = g;
			foreach (Component c in src.components)
			{
				if (c.destroyed)
					continue;
				if (c is Transform t)
				{
					Transform ct = g.transform;
					ct.lp = t.lp;
					ct.lr = t.lr;
					ct.ls = t.ls;
					if (t is RectTransform r)
						((RectTransform)ct).sizeDelta = r.sizeDelta;
					map[c] = ct;
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = g;
				copy.blanksDone = true;
				if (c is Behaviour b)
					((Behaviour)copy).isEnabled = b.isEnabled;
				g.components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.transform.children)
				if (!child.go.destroyed)
					CloneTree(child.go, map, pairs).transform.Attach(g.transform);
			return g;
		}

		// The fields copied for a type, each with whether it belongs to a stand-in (copied whatever
		// it is) rather than to the game (copied if Unity would serialize it).
		static List<KeyValuePair<FieldInfo, bool>> Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out List<KeyValuePair<FieldInfo, bool>> list))
				return list;
			list = new List<KeyValuePair<FieldInfo, bool>>();
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool stub = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(Declared))
					if (stub || SerializedField(f))
						list.Add(new KeyValuePair<FieldInfo, bool>(f, stub));
			}
			fieldCache[type] = list;
			return list;
		}

		static bool SerializedField(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialized(f.FieldType);
		}

		// The field types Unity serializes: plain values, engine objects and structs, the game's
		// [Serializable] types, and arrays and Lists of those.
		static bool Serialized(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && SerializedElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return SerializedElement(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.Assembly == typeof(Object).Assembly)
				return t.IsValueType || t == typeof(AnimationCurve);
			return !(t.Namespace ?? "").StartsWith("System") && !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static bool SerializedElement(Type t)
		{
			return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && Serialized(t);
		}

		// A copied value: an Object inside the original points at its clone; arrays and Lists are new
		// ones; the game's [Serializable] objects are copied (to Unity's depth limit of 10); a
		// stand-in's other generic collections are copied as they are.
		static object Remap(object v, Dictionary<object, object> map, bool game, int depth)
		{
			if (v == null)
				return null;
			if (v is Object o)
				return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (v is Array a)
			{
				if (a.Rank != 1)
					return a;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(Remap(a.GetValue(i), map, game, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
					n.Add(Remap(e, map, game, depth + 1));
				return n;
			}
			if (!game)
			{
				if (v is ICollection && t.IsGenericType && t.Namespace == "System.Collections.Generic")
					try
					{
						return Activator.CreateInstance(t, v);
					}
					catch (Exception)
					{
					}
				return v;
			}
			if (t.IsValueType || t == typeof(string) || depth >= 10 || !Serialized(t) || t.Assembly == typeof(Object).Assembly)
				return v;
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			for (Type s = t; s != null && s != typeof(object); s = s.BaseType)
				foreach (FieldInfo f in s.GetFields(Declared))
					if (SerializedField(f))
						f.SetValue(copy, Remap(f.GetValue(v), map, true, depth + 1));
			return copy;
		}

		// Gives each serialized engine-typed field of a game component that is still null a blank.
		static void FillBlanks(Component c)
		{
			if (c.blanksDone)
				return;
			c.blanksDone = true;
			foreach (KeyValuePair<FieldInfo, bool> f in Fields(c.GetType()))
				if (!f.Value && !f.Key.IsDefined(typeof(HideInInspector), false) && f.Key.GetValue(c) == null)
				{
					object blank = Blank(f.Key.FieldType, f.Key.Name, c.go);
					if (blank != null)
						f.Key.SetValue(c, blank);
				}
		}

		static object Blank(Type t, string name, GameObject owner)
		{
			if (t == typeof(GameObject) || typeof(Transform).IsAssignableFrom(t) || IsEngineComponent(t))
			{
				GameObject child = new GameObject(name);
				child.transform.Attach(owner.transform);
				if (t == typeof(GameObject))
					return child;
				return typeof(Transform).IsAssignableFrom(t) ? child.transform : Add(child, t);
			}
			if (t == typeof(Sprite) || t == typeof(Material) || t == typeof(TextAsset) || t == typeof(RuntimeAnimatorController))
			{
				Object asset = (Object)Activator.CreateInstance(t, true);
				asset.name = name;
				return asset;
			}
			return t == typeof(AnimationCurve) ? new AnimationCurve() : null;
		}
	}
}
