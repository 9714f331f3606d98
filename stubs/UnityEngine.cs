// Stand-in for the Unity engine: only what the scripts and the start call; no physics or rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;

    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 one => new(1, 1, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    /// <summary>
    /// Exact per-component equality here, whereas Unity's == counts vectors a tiny distance apart
    /// as equal.
    /// </summary>
    public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
}

public static class Mathf
{
    public static float Sqrt(float f) => MathF.Sqrt(f);
    public static float Round(float f) => MathF.Round(f);
    public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
    public static int FloorToInt(float f) => (int)MathF.Floor(f);
}

public static class Random
{
    static readonly System.Random random = new();

    public static float Range(float min, float max) => min + random.NextSingle() * (max - min);
    public static int Range(int min, int max) => random.Next(min, max);

    /// <summary>
    /// Unity returns a Vector2 here; this stub gives a Vector3 with z = 0.
    /// </summary>
    public static Vector3 insideUnitCircle
    {
        get
        {
            var angle = random.NextSingle() * 2 * MathF.PI;
            return MathF.Sqrt(random.NextSingle()) * new Vector3(MathF.Cos(angle), MathF.Sin(angle), 0);
        }
    }
}

public static class Time
{
    public static float time, deltaTime;
}

public class Object
{
    internal bool destroyed;

    public static implicit operator bool(Object obj) => obj != null && !(obj is Component c ? c.gameObject : obj).destroyed;

    /// <summary>
    /// Unlike Unity, the copy receives no Awake or OnEnable. Fields are copied shallowly, and only
    /// public fields holding a component of the original object are redirected to the copy's
    /// same-index component.
    /// </summary>
    public static GameObject Instantiate(GameObject original)
    {
        var copy = new GameObject { tag = original.tag, transform = (Transform)original.transform.MemberwiseClone() };
        foreach (var component in original.components)
        {
            var clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        foreach (var clone in copy.components)
            foreach (var field in clone.GetType().GetFields())
                if (field.GetValue(clone) is Component value && value.gameObject == original)
                    field.SetValue(clone, copy.components[original.components.IndexOf(value)]);
        return copy;
    }

    public static T[] FindObjectsOfType<T>() where T : Object =>
        GameObject.all.Where(obj => obj.activeSelf).SelectMany(obj => obj.components.OfType<T>()).ToArray();

    public static void Destroy(GameObject obj)
    {
        // Takes effect at once here, so the object tests false immediately; Unity delays
        // destruction until after the current update loop.
        obj.destroyed = true;
        GameObject.all.Remove(obj);
    }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> all = new();
    internal readonly List<Component> components = new();
    public string tag = "Untagged";
    public Transform transform = new();
    public bool activeSelf = true;

    public GameObject() => all.Add(this);

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        component.Send("Awake");
        component.Send("OnEnable");
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public bool CompareTag(string tag) => this.tag == tag;

    /// <summary>
    /// Deactivating sends no OnDisable here, unlike Unity.
    /// </summary>
    public void SetActive(bool value)
    {
        var enabling = value && !activeSelf;
        activeSelf = value;
        if (enabling) SendMessage("OnEnable");
    }

    public void SendMessage(string methodName, object value = null) => components.ToList().ForEach(component => component.Send(methodName, value));
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;

    internal void Send(string methodName, object value = null)
    {
        var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
    }
}

public class Transform : Component
{
    public Vector3 position;
    public Vector3 localScale = Vector3.one;
    public Vector3 lossyScale => localScale;
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public float mass = 1;
}

public class Collision
{
    public GameObject gameObject;
    public Rigidbody rigidbody;
    public Vector3 relativeVelocity;
}

public class MonoBehaviour : Component
{
    static readonly List<(float time, MonoBehaviour behaviour, string methodName)> invokes = new();

    public void Invoke(string methodName, float time) => invokes.Add((Time.time + time, this, methodName));

    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        foreach (var due in invokes.Where(invoke => invoke.time <= Time.time).ToList())
        {
            invokes.Remove(due);
            due.behaviour.Send(due.methodName);
        }
        GameObject.all.Where(obj => obj.activeSelf).ToList().ForEach(obj => obj.SendMessage("Update"));
    }
}
