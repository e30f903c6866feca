// Stands in for UnityEngine.UI Selectable, Button and Toggle: no pointer events; they keep their state.
namespace UnityEngine.UI
{
	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
	}

	public class Toggle : Selectable
	{
		public bool isOn { get; set; } = true;
	}
}
