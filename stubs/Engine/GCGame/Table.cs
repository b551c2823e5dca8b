// Stand-in for the GCGame table library: the game's files only import its namespace (GCGame.Table) and call none
// of its members, so it declares just that namespace.
namespace GCGame.Table
{
	static class Namespace { }
}
