// A plain stand-in for the Unity engine: the members that src/ calls, and Engine.Frame, the frame
// loop that plays Unity's part. Boxes are world-aligned, a parent only orders, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
    internal N.Vector3 N => new N.Vector3(x, y, z);
    public float magnitude => N.Length();
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.N + b.N);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.N - b.N);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.N * d);
    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        var d = target - current;
        return d.magnitude <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / d.magnitude);
    }
}

// y up, z forward, degrees; a positive angle about up turns forward toward right; Euler turns
// about z, then x, then y.
public struct Quaternion
{
    internal N.Quaternion q;
    internal Quaternion(N.Quaternion q) { this.q = q; }
    internal const float Rad = MathF.PI / 180;
    internal static Quaternion Euler(Vector3 e) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(e.y * Rad, e.x * Rad, e.z * Rad));
    public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.N), angle * Rad));
    public static Quaternion LookRotation(Vector3 forward) => Euler(forward.magnitude == 0 ? default : new Vector3(MathF.Asin(-forward.y / forward.magnitude) / Rad, MathF.Atan2(forward.x, forward.z) / Rad, 0));
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)));
    public static Vector3 operator *(Quaternion rotation, Vector3 point) => new Vector3(N.Vector3.Transform(point.N, rotation.q));
}

public static class Time
{
    public static float deltaTime;
}

public struct Color
{
    public static Color blue;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    /// <summary>
    /// Draws nothing and ignores its arguments, unlike Unity, which draws the line in the Scene
    /// view. Color.blue here is likewise a default value rather than Unity's blue.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
}

public class Object
{
    internal bool destroyed;
    public virtual string name { get; set; }
    public static implicit operator bool(Object o) => o != null && !o.destroyed;
    public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);
    public static Object FindObjectOfType(Type type) => Engine.All<Component>().Find(type.IsInstanceOfType);
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new();
    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }
    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    // Itself first, then its children depth-first.
    public T[] GetComponentsInChildren<T>() => gameObject.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.Euler(default);
    internal Vector3 lastPosition;
    internal List<Transform> children = new();
    /// <summary>
    /// Write-only here, and it only appends to the new parent's list. Unity's parent can be read,
    /// and setting it also takes the transform out of its old parent's children.
    /// </summary>
    public Transform parent { set => value.children.Add(this); }
    public Vector3 forward => rotation * new Vector3(0, 0, 1);
    public Vector3 right => rotation * new Vector3(1, 0, 0);
    public Vector3 up => rotation * new Vector3(0, 1, 0);
    public Vector3 eulerAngles
    {
        get
        {
            float Deg(float a) => (a / Quaternion.Rad + 360) % 360;
            return new Vector3(Deg(MathF.Asin(Math.Clamp(-forward.y, -1, 1))), Deg(MathF.Atan2(forward.x, forward.z)), Deg(MathF.Atan2(right.y, up.y)));
        }
        set => rotation = Quaternion.Euler(value);
    }
    public void Rotate(float xAngle, float yAngle, float zAngle) => rotation.q *= Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle)).q;
    public Vector3 InverseTransformPoint(Vector3 point) => new Vector3(N.Vector3.Transform((point - position).N, N.Quaternion.Inverse(rotation.q)));
}

public class MonoBehaviour : Component
{
    public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
    public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.timers.Add((this, methodName, Engine.time + time, repeatRate));
}

public class Collider : Component
{
    public bool isTrigger;
    /// <summary>
    /// Every collider here is a box with a size. In Unity, size belongs to BoxCollider, and the
    /// base Collider has none.
    /// </summary>
    public Vector3 size = new Vector3(1, 1, 1);
    internal N.Vector3 Min => transform.position.N - size.N / 2;
    internal N.Vector3 Max => transform.position.N + size.N / 2;
}

public class Collision
{
    public GameObject gameObject;
    public Vector3 relativeVelocity;
}

public struct RaycastHit
{
    public Vector3 point;
    public Transform transform;
}

public static class Physics
{
    // The nearest box that the ray enters within maxDistance; one that holds the origin is not hit.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = default;
        var d = N.Vector3.Normalize(direction.N);
        foreach (var c in Engine.All<Collider>())
        {
            N.Vector3 a = (c.Min - origin.N) / d, b = (c.Max - origin.N) / d, lo = N.Vector3.Min(a, b), hi = N.Vector3.Max(a, b);
            float enter = Math.Max(lo.X, Math.Max(lo.Y, lo.Z));
            if (enter > 0 && enter <= Math.Min(hi.X, Math.Min(hi.Y, hi.Z)) && enter <= maxDistance)
            {
                maxDistance = enter;
                hitInfo = new RaycastHit { point = new Vector3(origin.N + d * enter), transform = c.transform };
            }
        }
        return hitInfo.transform != null;
    }
}

public static class Engine
{
    internal static List<GameObject> objects = new(), doomed = new();
    internal static List<(MonoBehaviour b, string method, float due, float every)> timers = new();
    internal static float time;
    static HashSet<MonoBehaviour> started = new();
    static HashSet<(Collider, Collider)> touching = new();

    public static void Clear()
    {
        objects.Clear(); timers.Clear(); touching.Clear();
    }

    internal static List<T> All<T>() => objects.SelectMany(g => g.components).OfType<T>().ToList();

    // Messages reach private methods by name, as in Unity.
    static void Send(GameObject g, string method, object arg) => g.components.OfType<MonoBehaviour>().ToList().ForEach(b => Call(b, method, arg));
    static void Call(MonoBehaviour b, string method, object arg = null)
    {
        var m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
    }

    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        time += deltaTime;
        var behaviours = All<MonoBehaviour>();
        behaviours.Where(started.Add).ToList().ForEach(b => Call(b, "Start"));
        behaviours.ForEach(b => Call(b, "Update"));
        foreach (var t in timers.Where(t => t.due <= time).ToList())
        {
            timers.Remove(t);
            if (t.b)
            {
                if (t.every > 0)
                {
                    timers.Add((t.b, t.method, t.due + t.every, t.every));
                }
                Call(t.b, t.method);
            }
        }
        behaviours.ForEach(b => Call(b, "LateUpdate"));

        var now = new HashSet<(Collider, Collider)>();
        var colliders = All<Collider>();
        foreach (var a in colliders)
        {
            foreach (var b in colliders.Where(b => b != a && N.Vector3.Max(a.Min, b.Min) is var lo && N.Vector3.Min(a.Max, b.Max) is var hi && lo.X < hi.X && lo.Y < hi.Y && lo.Z < hi.Z))
            {
                now.Add((a, b));
                bool was = touching.Contains((a, b));
                // Trigger and collision messages here need no Rigidbody, whereas Unity sends them
                // only when one of the pair has one. OnCollisionStay and OnCollisionExit are never
                // sent here, though Unity sends both.
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a.gameObject, was ? "OnTriggerStay" : "OnTriggerEnter", b);
                }
                else if (!was)
                {
                    var moved = b.transform.position - b.transform.lastPosition - (a.transform.position - a.transform.lastPosition);
                    Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject, relativeVelocity = moved * (1 / deltaTime) });
                }
            }
        }
        foreach (var (a, b) in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2 && (p.Item1.isTrigger || p.Item2.isTrigger)))
        {
            Send(a.gameObject, "OnTriggerExit", b);
        }
        touching = now;
        doomed.ForEach(Remove);
        doomed.Clear();
        objects.ForEach(g => g.transform.lastPosition = g.transform.position);
    }

    // Destroying an object takes its components and children with it.
    static void Remove(GameObject g)
    {
        objects.Remove(g);
        g.destroyed = true;
        g.components.ForEach(c => c.destroyed = true);
        g.transform.children.ForEach(c => Remove(c.gameObject));
    }
}
