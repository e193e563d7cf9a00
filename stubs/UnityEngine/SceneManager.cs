// A stand-in for the Unity engine, not Unity's code: scene loading by build index, over scenes that the host builds in code.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    static Dictionary<int, Action> scenes = new();
    internal static int next = -1;

    /// <summary>The host registers the code that builds the scene under its build index.</summary>
    public static void Register(int sceneBuildIndex, Action build) => scenes[sceneBuildIndex] = build;

    public static void LoadScene(int sceneBuildIndex) => next = sceneBuildIndex;

    /// <summary>At the start of a frame: destroys what DontDestroyOnLoad did not keep and builds the scene.</summary>
    internal static void Load()
    {
        if (next < 0) return;
        foreach (var g in Engine.objects)
            if (!g.kept) g.destroyed = true;
        var build = scenes[next];
        next = -1;
        build();
        Engine.Awaken();
    }
}
