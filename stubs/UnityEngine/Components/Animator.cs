// Stands in for UnityEngine.Animator: plays nothing; records the triggers it is given.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		// Every SetTrigger call in order, and the triggers set and not yet reset.
		public List<string> triggerLog = new List<string>();
		public HashSet<string> setTriggers = new HashSet<string>();

		public void SetTrigger(string name)
		{
			triggerLog.Add(name);
			setTriggers.Add(name);
		}

		public void ResetTrigger(string name) { setTriggers.Remove(name); }
	}
}
