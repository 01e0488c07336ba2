// Stand-in for UnityEngine's Screen (engine core): a fixed 1280 x 720 screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;
	}
}
