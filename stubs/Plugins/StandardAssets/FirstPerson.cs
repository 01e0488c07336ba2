// Stand-in for Unity Standard Assets' first-person characters: the game only names the namespace (`using UnityStandardAssets.Characters.FirstPerson;`), so this declares it.
namespace UnityStandardAssets.Characters.FirstPerson {
	internal static class Namespace {
	}
}
