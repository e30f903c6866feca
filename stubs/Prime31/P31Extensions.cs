// Stands in for Prime31's P31Extensions namespace: the game imports it but uses nothing from it,
// so it holds only a placeholder.
namespace P31Extensions
{
	internal static class Placeholder
	{
	}
}
