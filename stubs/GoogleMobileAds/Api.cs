// Stands in for the Google Mobile Ads namespace: the game imports it but uses nothing from it, so
// it holds only a placeholder.
namespace GoogleMobileAds.Api
{
	internal static class Placeholder
	{
	}
}
