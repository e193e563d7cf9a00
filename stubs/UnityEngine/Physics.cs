// A stand-in for the Unity engine, not Unity's code: vectors, maths and a plain 2D physics of boxes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public void Set(float newX, float newY, float newZ) { x = newX; y = newY; z = newZ; }
}

public static class Mathf { public static float Abs(float f) => System.Math.Abs(f); }

public static class Random
{
    static System.Random random = new();
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
}

public class Collision2D { public GameObject gameObject; }

/// <summary>Centred on its transform.</summary>
public class BoxCollider2D : Behaviour { public Vector2 size = new Vector2(1, 1); }

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float gravityScale = 1;
    HashSet<BoxCollider2D> contacts = new();

    public Vector2 position => new Vector2(transform.position.x, transform.position.y);

    internal static void Step(float dt)
    {
        var boxes = Engine.Components().OfType<BoxCollider2D>().ToList();
        // Disabled colliders still take part here, unlike Unity, which ignores them.
        foreach (var body in Engine.Components().OfType<Rigidbody2D>().ToList()) body.Move(dt, boxes);
    }

    /// <summary>
    /// Falls under gravity; a falling body that overlaps a box is set on top of it. Each new contact
    /// sends OnCollisionEnter2D to the body's behaviours.
    /// </summary>
    void Move(float dt, List<BoxCollider2D> boxes)
    {
        velocity.y += -9.81f * gravityScale * dt;
        var p = transform.position;
        p.x += velocity.x * dt;
        p.y += velocity.y * dt;
        var box = GetComponent<BoxCollider2D>();
        var now = new HashSet<BoxCollider2D>();
        foreach (var other in boxes)
        {
            var o = other.transform.position;
            float halfHeights = (box.size.y + other.size.y) / 2;
            if (other == box || Mathf.Abs(p.x - o.x) >= (box.size.x + other.size.x) / 2 || Mathf.Abs(p.y - o.y) >= halfHeights) continue;
            // Only a falling body is pushed out, onto the box's top; sideways or rising overlaps
            // are reported but left overlapping, unlike Unity's solver, which separates them.
            if (velocity.y < 0)
            {
                p.y = o.y + halfHeights;
                velocity.y = 0;
            }
            now.Add(other);
        }
        transform.position = p;
        foreach (var other in now)
            if (!contacts.Contains(other))
                foreach (var c in gameObject.components.ToArray())
                    if (c is MonoBehaviour b) Engine.Call(b, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
        contacts = now;
    }
}
