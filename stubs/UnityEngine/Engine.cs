// A stand-in for the Unity engine, not Unity's code: the player loop that sends the scripts their messages,
// with Time, Input, Application, QualitySettings and Screen. The host calls Frame, Send and Reset.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class Engine
{
    internal static List<GameObject> objects = new();
    internal static List<MonoBehaviour> pending = new();
    internal static List<(MonoBehaviour b, IEnumerator routine, int frame)> routines = new();
    internal static List<(MonoBehaviour b, string method, float due)> invokes = new();
    static double fixedTime;
    static int frame;
    public static bool quit;

    internal static List<GameObject> Live()
    {
        objects.RemoveAll(g => g.destroyed);
        return objects.FindAll(g => g.active);
    }

    /// <summary>The components of the live, active objects.</summary>
    internal static IEnumerable<Component> Components() => Live().SelectMany(g => g.components);

    static List<MonoBehaviour> Behaviours() => Components().OfType<MonoBehaviour>().ToList();

    static bool Ready(MonoBehaviour b) => b.alive && b.gameObject.active && b.enabled;

    internal static void Call(MonoBehaviour b, string message, params object[] args)
    {
        if (!Ready(b)) return;
        var method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    /// <summary>Sends a message, such as OnApplicationFocus, to every behaviour.</summary>
    public static void Send(string message, params object[] args)
    {
        foreach (var b in Behaviours()) Call(b, message, args);
    }

    internal static void Awaken()
    {
        var list = new List<MonoBehaviour>(pending);
        pending.Clear();
        foreach (var b in list)
        {
            Call(b, "Awake");
            Call(b, "OnEnable");
        }
    }

    internal static void Run(MonoBehaviour b, IEnumerator routine)
    {
        if (routine.MoveNext()) routines.Add((b, routine, frame));
    }

    public static void Frame()
    {
        SceneManager.Load();
        frame++;
        foreach (var b in Behaviours())
            if (!b.started && Ready(b))
            {
                b.started = true;
                Call(b, "Start");
            }
        // Each frame lasts exactly timeScale / targetFrameRate seconds, 1/60 when no rate is set,
        // unlike Unity, which measures the real time between frames.
        Time.deltaTime = Time.timeScale / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
        Time.time += Time.deltaTime;
        for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime)
        {
            foreach (var b in Behaviours()) Call(b, "FixedUpdate");
            Rigidbody2D.Step(Time.fixedDeltaTime);
        }
        foreach (var b in Behaviours()) Call(b, "Update");
        // A routine resumes on the next frame whatever it yielded, unlike Unity, which waits out a
        // WaitForSeconds or other yield instruction.
        foreach (var r in routines.ToArray())
            if (r.frame < frame && (!Ready(r.b) || !r.routine.MoveNext())) routines.Remove(r);
        foreach (var i in invokes.ToArray())
            if (Time.time >= i.due)
            {
                invokes.Remove(i);
                Call(i.b, i.method);
            }
        Input.down.Clear();
    }

    /// <summary>Starts the player anew: every object destroyed, time at 0, prefs read back from their file.</summary>
    public static void Reset()
    {
        foreach (var g in objects) g.destroyed = true;
        Time.time = 0;
        fixedTime = 0;
        Time.timeScale = 1;
        AudioSource.played.Clear();
        AudioListener.pause = quit = false;
        SceneManager.next = -1;
        PlayerPrefs.ints = null;
    }
}

public static class Time
{
    public static float time, deltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
}

public enum KeyCode { Escape }

public static class Input
{
    public static HashSet<string> held = new();
    public static HashSet<KeyCode> down = new();
    public static bool GetButton(string buttonName) => held.Contains(buttonName);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
}

public static class QualitySettings { public static int vSyncCount; }

public static class Application
{
    public static int targetFrameRate = -1;

    public static void Quit()
    {
        Engine.Send("OnApplicationQuit");
        Engine.quit = true;
    }
}

public static class Screen { public static int width = 1920, height = 1080; }
