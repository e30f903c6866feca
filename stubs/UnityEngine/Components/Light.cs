// Stands in for UnityEngine.Light: lights nothing; keeps its range.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public float range { get; set; } = 10f;
	}
}
