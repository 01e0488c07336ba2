// Stand-in for UnityEngine's QualitySettings: holds the quality level set.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int level { get; private set; }
		public static void SetQualityLevel(int index) => level = index;
	}
}
