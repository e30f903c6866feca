// Stands in for UnityEngine.UI.ScrollRect: scrolls nothing; keeps the velocity it is given.
namespace UnityEngine.UI
{
	public class ScrollRect : Behaviour
	{
		public Vector2 velocity { get; set; }
	}
}
