// Stand-in for the UnityEngine.UI namespace: the game only names it (`using UnityEngine.UI;`) and uses none of its types.
namespace UnityEngine.UI
{
	internal static class Namespace
	{
	}
}
