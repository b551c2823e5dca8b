// Stand-in for the LorvaTo kit libraries (LorvaTo.Kit, LorvaTo.Udid, LorvaTo.VersionChecker): the game's files only
// import these namespaces and call none of their members, so it declares just those namespaces.
namespace LorvaTo.Kit
{
	static class Namespace { }
}

namespace LorvaTo.Udid
{
	static class Namespace { }
}

namespace LorvaTo.VersionChecker
{
	static class Namespace { }
}
