// A stand-in for the Unity engine, not Unity's code: the objects, components and behaviours that src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    public string name;

    internal virtual bool alive => true;

    // As in Unity, a destroyed object compares equal to null.
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || !a.alive) && (b is null || !b.alive);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => other is Object o && this == o;
    public override int GetHashCode() => base.GetHashCode();

    public static GameObject Instantiate(GameObject original)
    {
        // The copy is always active, unlike Unity, where a copy of an inactive object stays
        // inactive.
        var copy = new GameObject(original.name) { tag = original.tag };
        copy.transform.position = original.transform.position;
        foreach (var c in original.components)
        {
            if (c is Transform) continue;
            var clone = (Component)c.MemberwiseClone();
            clone.gameObject = copy;
            copy.Add(clone);
        }
        Engine.Awaken();
        return copy;
    }

    /// <summary>
    /// The object counts as destroyed at once, unlike Unity, which destroys it only after the
    /// current frame's updates.
    /// </summary>
    public static void Destroy(Object obj) { if (obj is GameObject g) g.destroyed = true; }
    public static void DontDestroyOnLoad(Object target) { if (target is GameObject g) g.kept = true; }

    public static Object FindObjectOfType(Type type) => Engine.Components().FirstOrDefault(type.IsInstanceOfType);
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new();
    internal bool destroyed, kept, active = true;

    public GameObject(string name = "GameObject")
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    internal override bool alive => !destroyed;
    public bool activeSelf => active;
    public void SetActive(bool value) => active = value;
    public T AddComponent<T>() where T : Component, new() => (T)Add(new T { gameObject = this });
    public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);
    public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().Find(g => g.tag == tag);

    internal Component Add(Component c)
    {
        components.Add(c);
        if (c is MonoBehaviour b) Engine.pending.Add(b);
        return c;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    internal override bool alive => !(gameObject is null) && !gameObject.destroyed;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class Behaviour : Component { public bool enabled = true; }

public class Transform : Component { public Vector3 position; }

public class MonoBehaviour : Behaviour
{
    internal bool started;
    public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
    public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
}

public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
public class DisallowMultipleComponent : Attribute { }
