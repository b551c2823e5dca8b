// Stand-in for the boomlagoon JSON library: the game's files only import its namespace (boomlagoon.JSON) and call
// none of its members, so it declares just that namespace.
namespace boomlagoon.JSON
{
	static class Namespace { }
}
