// Stand-in for the Tapjoy SDK (namespace Tapjoy): src only imports the namespace (Tapjoy itself is set up through
// Mc.Ads.Configurator.SetupTapjoy), so it holds no API, only a type that makes the namespace exist.
namespace Tapjoy
{
	static class Marker
	{
	}
}
