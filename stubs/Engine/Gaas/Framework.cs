// Stand-in for the Gaas framework: the game's files only import its namespaces (Gaas.Framework.Base and
// Gaas.Framework.Base.View) and call none of its members, so it declares just those namespaces.
namespace Gaas.Framework.Base
{
	static class Namespace { }
}

namespace Gaas.Framework.Base.View
{
	static class Namespace { }
}
