// Plain stand-in for the Unity engine (UnityEngine.SceneManagement): scene loads go to the host's scene builders.
namespace UnityEngine.SceneManagement;

public struct Scene
{
    public int buildIndex { get; internal set; }
}

public static class SceneManager
{
    // Takes effect at the end of the frame; the last call in a frame wins.
    public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    public static Scene GetActiveScene() => new Scene { buildIndex = Engine.CurrentScene };
}
