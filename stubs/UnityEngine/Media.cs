// A stand-in for the Unity engine, not Unity's code: camera, animator, sound and saved prefs.
// Nothing is drawn or played: PlayClipAtPoint records the clip's name for the host to print.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public class Camera : Behaviour
{
    public float orthographicSize = 5;
    public float aspect => (float)Screen.width / Screen.height;
    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
}

public class Animator : Behaviour
{
    Dictionary<string, bool> bools = new();
    public void SetBool(string name, bool value) => bools[name] = value;
    public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
}

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public static List<string> played = new();

    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
    {
        if (!AudioListener.pause) played.Add(clip.name);
    }
}

public static class AudioListener { public static bool pause; }

/// <summary>Held in memory; Save writes them to a text file in the working directory, read back at the next start.</summary>
public static class PlayerPrefs
{
    const string FilePath = "playerprefs.txt";
    internal static Dictionary<string, int> ints;

    static Dictionary<string, int> Ints => ints ??= File.Exists(FilePath)
        ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(f => f[0], f => int.Parse(f[1]))
        : new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue = 0) => Ints.TryGetValue(key, out var value) ? value : defaultValue;
    public static void SetInt(string key, int value) => Ints[key] = value;
    public static void Save() => File.WriteAllLines(FilePath, Ints.Select(p => p.Key + "=" + p.Value));
}
