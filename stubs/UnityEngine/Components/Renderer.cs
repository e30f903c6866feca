// Stands in for UnityEngine.Renderer: draws nothing; holds one material (a blank one when first asked) and counts as visible.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material slot;

		public bool isVisible { get; set; } = true;

		public Material material
		{
			get
			{
				if (slot == null)
					slot = new Material((Shader)null);
				return slot;
			}
			set { slot = value; }
		}

		public Material sharedMaterial { get { return slot; } set { slot = value; } }
	}
}
