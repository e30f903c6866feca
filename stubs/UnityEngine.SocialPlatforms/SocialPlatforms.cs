// Stands in for Unity's SocialPlatforms namespace: the game imports it but uses nothing from it,
// so it holds only a placeholder.
namespace UnityEngine.SocialPlatforms
{
	internal static class Placeholder
	{
	}
}
