// Stand-in for Unity: what TytoMod calls, on a flat ground at y = 0.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using M = System.Math;

namespace UnityEngine;

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => default;
    public static Vector3 up => new(0, 1, 0);
    public float magnitude => (float)M.Sqrt(Dot(this, this));
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
    public override string ToString() => $"({x}, {y}, {z})";
}
public record struct Vector2(float x, float y) { public float magnitude => (float)M.Sqrt(x * x + y * y); }
/// <summary>
/// Clamps t only above 1, so a negative t extrapolates, unlike Unity, which clamps t to 0..1.
/// </summary>
public static class Mathf { public static float Lerp(float a, float b, float t) => a + (b - a) * M.Min(1, t); public static float Max(float a, float b) => M.Max(a, b); }
public static class Random { static System.Random random = new(); public static float value => (float)random.NextDouble(); }
/// <summary>
/// deltaTime always equals the fixed step here, unlike Unity's per-frame time.
/// </summary>
public static class Time { public static float fixedDeltaTime = 1 / 60f; public static float deltaTime => fixedDeltaTime; }
public struct Ray(Vector3 origin, Vector3 direction) { public Vector3 origin = origin, direction = direction.normalized; }
public record struct RaycastHit(Vector3 point, Vector3 normal);
public enum QueryTriggerInteraction { Ignore }
public struct LayerMask { public int value; public static implicit operator int(LayerMask mask) => mask.value; public static implicit operator LayerMask(int value) => new() { value = value }; }
public static class Physics
{
    public static Vector3 gravity = new(0, -30, 0);
    /// <summary>
    /// Hits only the plane y = 0 and ignores layerMask, filling hitInfo even on a miss.
    /// </summary>
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        float distance = -ray.origin.y / ray.direction.y;
        hitInfo = new(ray.origin + ray.direction * distance, Vector3.up);
        return distance >= 0 && distance <= maxDistance;
    }
}

public class Object
{
    public string name;
    bool destroyed;
    public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;
    public static T Instantiate<T>(T original) where T : Object => (T)original.Copy();
    /// <summary>
    /// Marks the object dead at once, whereas Unity defers destruction to the end of the frame.
    /// </summary>
    public static void Destroy(Object obj) => obj.destroyed = true;
    public static void DestroyImmediate(Object obj) => obj.destroyed = true;
    internal virtual Object Copy() => (Object)MemberwiseClone();
}
public class GameObject : Object
{
    readonly List<Component> components = new();
    public GameObject(string name = null) { this.name = name; AddComponent<Transform>(); }
    public Transform transform => GetComponent<Transform>();
    public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));
    public Component AddComponent(System.Type componentType) => Add((Component)System.Activator.CreateInstance(componentType));
    public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.Where(c => c).OfType<T>().ToArray();
    public void SendMessage(string methodName) { foreach (var c in GetComponents<Component>()) Call(c, methodName); }
    Component Add(Component c) { c.gameObject = this; components.Add(c); Call(c, "Awake"); return c; }
    static void Call(Component c, string method) => c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, null);
    internal override Object Copy() { var copy = new GameObject(name); copy.components.Clear(); foreach (var c in GetComponents<Component>()) copy.Add((Component)c.Copy()); return copy; } // not its children
}
public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
}
public class MonoBehaviour : Component { }
public class Animator : Component { }
public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition, localScale, up;
    /// <summary>
    /// Adds only parent positions, ignoring the parent rotation and scale that Unity applies.
    /// </summary>
    public Vector3 position { get => parent ? parent.position + localPosition : localPosition; set => localPosition = parent ? value - parent.position : value; }
}
public class ScriptableObject : Object { public static T CreateInstance<T>() where T : ScriptableObject, new() => new(); }
public class AssetBundle : Object // a blank bundle: what is asked of it is an empty object of that name
{
    public static AssetBundle LoadFromStream(System.IO.Stream stream) => new();
    public T LoadAsset<T>(string name) where T : Object => new GameObject(name) as T;
}
