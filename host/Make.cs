using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// What the scene editor did: make objects and prefabs with components, and set the serialized
// fields of the game's components (private ones too) by name.
public static class Make
{
	public static GameObject Obj(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
		}
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	public static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = Engine.NewPrefab(name);
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	// A child placed at (x, y, z) in its parent.
	public static void Point(string name, GameObject parent, float x, float y, float z)
	{
		Obj(name, parent).transform.localPosition = new Vector3(x, y, z);
	}

	// Sets fields given as name, value pairs. A GameObject given for a component-typed field (or an
	// element of a list or array of one) stands for its component of that type; a sequence given for
	// a list or array field is copied into one of the field's type.
	public static T Set<T>(T target, params object[] namesAndValues)
	{
		for (int i = 0; i < namesAndValues.Length; i += 2)
		{
			FieldInfo field = null;
			for (Type type = target.GetType(); field == null; type = type.BaseType)
			{
				field = type.GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			Type fieldType = field.FieldType;
			object value = namesAndValues[i + 1];
			if (value is IEnumerable items && !(value is string) && (fieldType.IsArray || fieldType.IsGenericType))
			{
				Type itemType = fieldType.IsArray ? fieldType.GetElementType() : fieldType.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
				foreach (object item in items)
				{
					list.Add(As(item, itemType));
				}
				if (fieldType.IsArray)
				{
					Array array = Array.CreateInstance(itemType, list.Count);
					list.CopyTo(array, 0);
					value = array;
				}
				else
				{
					value = list;
				}
			}
			field.SetValue(target, As(value, fieldType));
		}
		return target;
	}

	static object As(object value, Type type)
	{
		if (value is GameObject go && typeof(Component).IsAssignableFrom(type))
		{
			return type.IsInstanceOfType(go.transform) ? go.transform : go.transform.GetComponent(type);
		}
		if (value is Component component && type == typeof(GameObject))
		{
			return component.gameObject;
		}
		return value;
	}

	// The popups a screen holds closed until the game opens one: a child per field of the target.
	public static void Closed(Component target, GameObject parent, params string[] fields)
	{
		foreach (string field in fields)
		{
			GameObject popup = Obj(field, parent);
			popup.SetActive(false);
			Set(target, field, popup);
		}
	}

	public static IEnumerable<GameObject> Children(GameObject parent, string name, int count, params Type[] components)
	{
		return Enumerable.Range(0, count).Select(i => Obj(name + i, parent, components)).ToList();
	}

	public static Sprite[] Sprites(int count)
	{
		return Enumerable.Range(0, count).Select(i => new Sprite()).ToArray();
	}
}
