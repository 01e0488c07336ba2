// Stand-in for UnityEngine's SystemInfo (engine core): the device this console Player runs on.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel => "PC";
	}
}
