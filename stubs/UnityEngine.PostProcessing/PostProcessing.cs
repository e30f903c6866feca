// Stands in for Unity's PostProcessing stack. Nothing is rendered: the profile and its motion blur
// model only hold the values the game sets; GraphicsUtils.Destroy destroys through the engine.
namespace UnityEngine.PostProcessing
{
	public class PostProcessingProfile
	{
		public MotionBlurModel motionBlur = new MotionBlurModel();
	}

	public class MotionBlurModel
	{
		public struct Settings
		{
			public float shutterAngle;
			public float frameBlending;
		}

		public bool enabled;
		public Settings settings;
	}

	public class PostProcessingBehaviour : MonoBehaviour
	{
	}

	public static class GraphicsUtils
	{
		public static void Destroy(Object obj)
		{
			if (obj != null)
				Object.Destroy(obj);
		}
	}
}
