// Stand-in for Unity's scene loading: the program registers the code that builds each scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public record struct Scene(string name);

public static class SceneManager
{
    public static readonly Dictionary<string, Action> scenes = [];
    static Scene active;

    public static Scene GetActiveScene() => active;

    public static void LoadScene(string sceneName)
    {
        Engine.objects.Clear();
        Engine.invokes.Clear();
        active = new Scene(sceneName);
        scenes[sceneName]();
        Engine.objects.ForEach(o => o.Wake());
    }
}
