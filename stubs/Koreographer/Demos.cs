// Stands in for Koreographer's demo namespace: the game imports it but uses nothing from it, so it
// holds only a placeholder.
namespace SonicBloom.Koreo.Demos
{
	internal static class Placeholder
	{
	}
}
