// Stand-in for UnityEngine.SceneManagement: the start's build list; scenes load at the end of the frame.
using System;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode { Single }
public struct Scene { public string name; public int buildIndex; }

public static class SceneManager
{
    public static Action<Scene, LoadSceneMode> sceneLoaded;
    public static void LoadScene(string sceneName) => Engine.nextScene = sceneName;
    public static void LoadScene(int sceneBuildIndex) => Engine.nextScene = Engine.buildList[sceneBuildIndex];
    public static Scene GetActiveScene() => Engine.scene;
}
