// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour. Made by AddComponent (never
// constructed by hand); the life-cycle messages (Awake, Start, Update, ...) are found by name and
// sent by Engine. Coroutines are run by Engine's frame loop.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		// awake: Awake sent; onEnabled: OnEnable sent and no OnDisable since; started: Start sent;
		// blanksDone: its blank fields filled (or never to be).
		internal bool awake, onEnabled, started, blanksDone;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go is null ? null : go.transform; }
		}

		public Component GetComponent(Type type)
		{
			return go.Get(type);
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return go.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return go.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		// A disabled behaviour gets no Update; toggling sends OnEnable / OnDisable when awake.
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		// The method of that name (any visibility, 0 or 1 parameter) started as a coroutine.
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return Engine.StartCoroutine(this, methodName, value);
		}

		// Stops the coroutines of this behaviour started under that method name.
		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, methodName, null);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutines(this, null, routine);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
