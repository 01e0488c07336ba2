// Stand-in for the xTools helper package: the game only names its namespace (`using xTools;`), so this declares it.
namespace xTools {
	internal static class Namespace {
	}
}
