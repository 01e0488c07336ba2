// Stand-in for UnityEngine's QualitySettings: holds the quality level set.
namespace UnityEngine
{
	public static class QualitySettings
	{
		static int _level;
		public static int GetQualityLevel() => _level;
		public static void SetQualityLevel(int index) => _level = index;
	}
}
