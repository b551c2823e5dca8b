// Stand-in for the Momo.Net networking library: the game's files only import its namespaces (Momo.Net and
// Momo.Net.Util) and call none of its members, so it declares just those namespaces.
namespace Momo.Net
{
	static class Namespace { }
}

namespace Momo.Net.Util
{
	static class Namespace { }
}
