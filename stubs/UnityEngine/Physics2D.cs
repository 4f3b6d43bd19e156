// Plain stand-in for the Unity engine: vectors, box colliders and rigidbodies.
using System;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 up => new Vector2(0, 1);
    public static Vector2 down => new Vector2(0, -1);
    public static Vector2 left => new Vector2(-1, 0);
    public static Vector2 right => new Vector2(1, 0);

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
}

public struct Quaternion
{
    public static Quaternion identity => default;
}

public class Collider2D : Behaviour
{
    public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
}

/// <summary>
/// A box: the object's position plus offset, of this size, turned with the object
/// </summary>
public class BoxCollider2D : Collider2D
{
    public Vector2 size = new Vector2(1, 1);
    public Vector2 offset;

    // Center and half size of the area the turned box covers
    private (Vector3, Vector2) Bounds()
    {
        float c = MathF.Abs(MathF.Cos(transform.angle * MathF.PI / 180)), s = MathF.Abs(MathF.Sin(transform.angle * MathF.PI / 180));
        return (transform.position + Transform.Turn(new Vector3(offset.x, offset.y, 0), transform.angle),
            new Vector2((c * size.x + s * size.y) / 2, (s * size.x + c * size.y) / 2));
    }

    internal bool Overlaps(BoxCollider2D other)
    {
        var (p, h) = Bounds();
        var (q, k) = other.Bounds();
        return MathF.Abs(p.x - q.x) < h.x + k.x && MathF.Abs(p.y - q.y) < h.y + k.y;
    }

    internal bool Contains(Vector2 point)
    {
        var (p, h) = Bounds();
        return MathF.Abs(point.x - p.x) <= h.x && MathF.Abs(point.y - p.y) <= h.y;
    }
}

/// <summary>
/// Moves its object by its velocity, which forces change and drag slows; no gravity
/// </summary>
public class Rigidbody2D : Component
{
    public float drag;
    internal Vector2 velocity;

    public void AddForce(Vector2 force) => velocity = velocity + force * Engine.deltaTime;
}
