// Stand-in for More Mountains Tools (namespace MoreMountains.Tools): src only imports the namespace and calls
// nothing of it, so it holds no API, only a type that makes the namespace exist.
namespace MoreMountains.Tools
{
	static class Marker
	{
	}
}
