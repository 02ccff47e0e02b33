// Plain stand-in for the Unity engine (physics): box and sphere colliders, rigidbodies that drift, trigger meetings.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

public class Rigidbody : Component
{
    public Vector3 velocity { get; set; }
    public bool isKinematic { get; set; }
    public bool useGravity { get; set; } = true;
    public float mass { get; set; } = 1f;
    /// <summary>
    /// This adds force divided by mass at once whatever the mode, while Unity scales Force and
    /// Acceleration by the time step and ignores mass for Acceleration and VelocityChange.
    /// </summary>
    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += force / mass;
}

public class Collider : Component
{
    public bool enabled { get; set; } = true;
    public bool isTrigger { get; set; }
}

public class BoxCollider : Collider
{
    public Vector3 center { get; set; }
    public Vector3 size { get; set; } = Vector3.one;
}

public class SphereCollider : Collider
{
    public Vector3 center { get; set; }
    public float radius { get; set; } = 0.5f;
}

internal static class PhysicsWorld
{
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    internal static void Clear() => touching.Clear();

    internal static void Step(List<GameObject> objects)
    {
        var active = objects.Where(g => g.activeInHierarchy).ToArray();
        foreach (var body in active.SelectMany(g => g.components.OfType<Rigidbody>()).ToArray())
            if (!body.isKinematic) body.transform.position += body.velocity * Time.deltaTime;
        var colliders = active.SelectMany(g => g.components.OfType<Collider>()).ToArray();
        var now = new HashSet<(Collider, Collider)>();
        foreach (var a in colliders)
        {
            if (a.GetComponent<Rigidbody>() == null) continue;
            foreach (var b in colliders)
            {
                if (a.go == b.go || !(a.isTrigger || b.isTrigger) || now.Contains((a, b))) continue;
                if (!Alive(a) || !Alive(b) || !Overlap(a, b)) continue;
                now.Add((a, b));
                now.Add((b, a));
                if (!touching.Contains((a, b))) Meet(a, b);
            }
        }
        touching = now;
    }

    static bool Alive(Collider c) => !c.destroyed && c.enabled && c.go.live && c.go.activeInHierarchy;

    static void Meet(Collider a, Collider b)
    {
        foreach (var mb in a.go.components.OfType<MonoBehaviour>().ToArray()) if (Engine.Runs(mb)) Engine.Send(mb, "OnTriggerEnter", b);
        foreach (var mb in b.go.components.OfType<MonoBehaviour>().ToArray()) if (Engine.Runs(mb)) Engine.Send(mb, "OnTriggerEnter", a);
    }

    static bool Overlap(Collider a, Collider b)
    {
        if (a is SphereCollider && b is BoxCollider) (a, b) = (b, a);
        if (a is BoxCollider p && b is BoxCollider q)
        {
            // Boxes are compared axis-aligned, with their size unscaled and unrotated, whereas
            // Unity's box colliders follow the transform's rotation and scale.
            Vector3 d = p.transform.TransformPoint(p.center) - q.transform.TransformPoint(q.center), h = (p.size + q.size) / 2f;
            return Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y && Math.Abs(d.z) <= h.z;
        }
        if (a is BoxCollider box && b is SphereCollider ball)
        {
            Vector3 c = box.transform.TransformPoint(box.center), half = box.size / 2f, s = ball.transform.TransformPoint(ball.center);
            var nearest = new Vector3(Mathf.Clamp(s.x, c.x - half.x, c.x + half.x), Mathf.Clamp(s.y, c.y - half.y, c.y + half.y), Mathf.Clamp(s.z, c.z - half.z, c.z + half.z));
            return Vector3.Distance(nearest, s) <= ball.radius;
        }
        if (a is SphereCollider s1 && b is SphereCollider s2)
            return Vector3.Distance(s1.transform.TransformPoint(s1.center), s2.transform.TransformPoint(s2.center)) <= s1.radius + s2.radius;
        return false;
    }
}
