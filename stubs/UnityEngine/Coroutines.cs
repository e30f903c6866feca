// Stands in for Unity's coroutines and yield instructions. A coroutine runs to its first yield at
// once, then is resumed by Engine's frame loop: after null (or anything else) on the next frame,
// after WaitForSeconds once that much scaled time has passed, WaitForSecondsRealtime unscaled,
// WaitForEndOfFrame at the end of the frame, a yielded IEnumerator or Coroutine when it is done.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		// What it waits for: 0 next frame, 1 scaled time, 2 unscaled time, 3 end of frame, 4 child.
		internal int kind, frame, endStamp;
		internal double until;
		internal Coroutine child;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForSecondsRealtime
	{
		internal readonly float seconds;

		public WaitForSecondsRealtime(float time)
		{
			seconds = time;
		}
	}

	public sealed class WaitForEndOfFrame
	{
	}

	public static partial class Engine
	{
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static int endPhases;

		// As Unity: refused (null) while the object is inactive.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.go.live || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine, name = name };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, object value)
		{
			if (!owner.go.live || !owner.go.activeInHierarchy)
				return StartCoroutine(owner, (IEnumerator)null, name);
			MethodInfo m = Pick(Methods(owner.GetType(), name), value != null, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = Send(owner, m, value) as IEnumerator;
			return routine == null ? null : StartCoroutine(owner, routine, name);
		}

		// All of the owner's when both name and routine are null.
		internal static void StopCoroutines(MonoBehaviour owner, string name, IEnumerator routine)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)owner && (name == null && routine == null || name != null && co.name == name || routine != null && co.routine == routine))
					co.done = true;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (System.Exception e)
			{
				LogException(e);
				more = false;
			}
			if (!more || co.done)
			{
				co.done = true;
				return;
			}
			object y = co.routine.Current;
			co.frame = frame;
			co.endStamp = endPhases;
			co.kind = 0;
			if (y is WaitForSeconds ws)
			{
				co.kind = 1;
				co.until = time + ws.seconds;
			}
			else if (y is WaitForSecondsRealtime wr)
			{
				co.kind = 2;
				co.until = unscaledTime + wr.seconds;
			}
			else if (y is WaitForEndOfFrame)
				co.kind = 3;
			else if (y is Coroutine || y is IEnumerator)
			{
				co.kind = 4;
				co.child = y as Coroutine ?? StartCoroutine(co.owner, (IEnumerator)y, null);
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			if (endOfFrame)
				endPhases++;
			int count = coroutines.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine co = coroutines[i];
				if (co.done)
					continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
				{
					co.done = true;
					continue;
				}
				bool ready;
				if (endOfFrame)
					ready = co.kind == 3 && co.endStamp < endPhases;
				else if (co.kind == 4)
					ready = co.child == null || co.child.done;
				else
					ready = co.frame < frame && (co.kind == 0 || co.kind == 1 && time + 1e-6 >= co.until || co.kind == 2 && unscaledTime + 1e-6 >= co.until);
				if (ready)
					Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
