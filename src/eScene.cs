/// <summary>
/// Scenes loaded by name: the value name is the scene name.
/// </summary>
public enum eScene {
	SceneLoadResources,
	SceneMenu,
	SceneMissions,
	SceneInGame,
	Game
}
