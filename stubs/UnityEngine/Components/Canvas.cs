// Stands in for UnityEngine.Canvas and CanvasGroup: no layout or drawing; the group keeps its alpha.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases() { }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}
}
