// Stand-in for the Unity engine, which can't run here: the members the scripts call, and
// Engine, the scene and its frame step, that the host drives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector2(float x, float y)
{
    public float x = x, y = y;
    public static Vector2 zero => default;
    public override string ToString() => $"({x:F2}, {y:F2})";
}

public struct Quaternion
{
    public static Quaternion identity => default;
}

public struct Color(float r, float g, float b)
{
    public float r = r, g = g, b = b;
    public static Color red => new(1, 0, 0);
    public override string ToString() => $"RGB({r:F2}, {g:F2}, {b:F2})";
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Random
{
    static readonly System.Random random = new();
    public static int Range(int min, int max) => random.Next(min, max);
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
    {
        float h = Range(hueMin, hueMax) * 6, s = Range(saturationMin, saturationMax), v = Range(valueMin, valueMax);
        float Channel(float n) { float k = (n + h) % 6; return v - v * s * Math.Clamp(Math.Min(k, 4 - k), 0, 1); }
        return new Color(Channel(5), Channel(3), Channel(1));
    }
}

public class Object
{
    public static GameObject Instantiate(GameObject original, Vector2 position, Quaternion rotation)
    {
        var copy = (GameObject)original.MemberwiseClone();
        copy.transform = new Transform { position = position, localScale = original.transform.localScale };
        copy.components = original.components.Select(c => (Component)c.MemberwiseClone()).ToList();
        copy.components.ForEach(c => c.gameObject = copy);
        Engine.objects.Add(copy);
        copy.Wake();
        return copy;
    }

    public static void Destroy(GameObject obj, float t = 0) => obj.destroyAt = Engine.time + t;

    /// <summary>
    /// Inactive objects are included here, unlike Unity, whose FindObjectsOfType skips them by
    /// default.
    /// </summary>
    public static T[] FindObjectsOfType<T>() => Engine.objects.SelectMany(o => o.components).OfType<T>().ToArray();

    public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
}

public class GameObject : Object
{
    public string tag;
    public bool activeSelf = true;
    public Transform transform = new();
    internal List<Component> components = [];
    internal float destroyAt = float.MaxValue;

    public GameObject() => Engine.objects.Add(this);
    /// <summary>
    /// Only the flag changes in this stub: Engine.Step still sends Update to scripts on an inactive
    /// object, unlike Unity, which stops them.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag).ToArray();

    /// <summary>
    /// Awake and Start run back to back on each component at load or Instantiate, unlike Unity,
    /// which calls Start later, just before the first Update.
    /// </summary>
    internal void Wake() => components.ForEach(c => { c.Send("Awake"); c.Send("Start"); });
}

public class Transform
{
    public Vector2 position, localScale = new(1, 1);

    internal bool Overlaps(Vector2 center, Vector2 size) =>
        Math.Abs(position.x - center.x) * 2 <= localScale.x + size.x && Math.Abs(position.y - center.y) * 2 <= localScale.y + size.y;
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool CompareTag(string tag) => gameObject.tag == tag;

    internal void Send(string message) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
}

public class MonoBehaviour : Component
{
    public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));
    public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
}

public class Collider2D : Component { }

public class BoxCollider2D : Collider2D { }

public struct RaycastHit2D
{
    public Collider2D collider;
}

public static class Physics2D
{
    // Zero-length rays only: they hit every collider whose box holds the origin.
    public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) =>
        Object.FindObjectsOfType<Collider2D>().Where(c => c.transform.Overlaps(origin, Vector2.zero)).Select(c => new RaycastHit2D { collider = c }).ToArray();
}

public class SpriteRenderer : Component
{
    public Color color;
}

public class ParticleSystem : Component
{
    Color startColor;
    public MainModule main => new(this);
    /// <summary>
    /// Play does nothing in this stub, unlike Unity, which emits particles.
    /// </summary>
    public void Play() { }

    public struct MainModule(ParticleSystem system)
    {
        public Color startColor { get => system.startColor; set => system.startColor = value; }
    }
}

public class AudioSource : Component
{
    public void Play() => Console.WriteLine("(sound plays)");
}

public class Canvas : Component { }

// One fixed view, 6 by 10 units around 0,0, on a 600x1000 pixel screen.
public class Camera
{
    public static readonly Camera main = new();
    public Vector2 ViewportToWorldPoint(Vector2 v) => new((v.x - .5f) * 6, (v.y - .5f) * 10);
    public Vector2 ScreenToWorldPoint(Vector2 p) => ViewportToWorldPoint(new(p.x / 600, p.y / 1000));
    public Vector2 WorldToScreenPoint(Vector2 w) => new((w.x / 6 + .5f) * 600, (w.y / 10 + .5f) * 1000);
}

public enum TouchPhase { Began }

public struct Touch
{
    public Vector2 position;
    public TouchPhase phase;
}

public static class Input
{
    public static Touch[] touches = [];
    internal static bool down;
    public static bool leftButton { get; set { down |= value && !field; field = value; } }
    public static Vector2 mousePosition;
    public static int touchCount => touches.Length;
    public static Touch GetTouch(int index) => touches[index];
    public static bool GetMouseButtonDown(int button) => button == 0 && down;
}

// Saved to PlayerPrefs.txt in the working directory, read back at first use.
public static class PlayerPrefs
{
    static readonly Dictionary<string, int> prefs = File.Exists("PlayerPrefs.txt")
        ? File.ReadAllLines("PlayerPrefs.txt").Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new();

    public static int GetInt(string key, int defaultValue) => prefs.GetValueOrDefault(key, defaultValue);
    public static void SetInt(string key, int value) => prefs[key] = value;
    public static void Save() => File.WriteAllLines("PlayerPrefs.txt", prefs.Select(p => p.Key + "=" + p.Value));
}

public static class Engine
{
    public static float time;
    internal static List<GameObject> objects = [];
    internal static List<(MonoBehaviour target, string method, float at)> invokes = [];

    // One frame: Update, due Invokes, bodies move and leave the view, what was destroyed goes.
    public static void Step(float seconds)
    {
        time += seconds;
        Array.ForEach(Object.FindObjectsOfType<MonoBehaviour>(), script => script.Send("Update"));
        Input.down = false;
        foreach (var call in invokes.Where(i => i.at <= time).ToList()) {
            invokes.Remove(call);
            call.target.Send(call.method);
        }
        foreach (var body in Object.FindObjectsOfType<Rigidbody2D>()) {
            bool visible = body.transform.Overlaps(Vector2.zero, new(6, 10));
            body.transform.position = new(body.transform.position.x + body.velocity.x * seconds, body.transform.position.y + body.velocity.y * seconds);
            if (visible && !body.transform.Overlaps(Vector2.zero, new(6, 10)) && body.gameObject.destroyAt > time) {
                // OnBecameInvisible goes only to objects with a Rigidbody2D that leave the 6 by 10
                // view and are not yet marked for destruction. Unity instead sends it when a
                // renderer is no longer seen by any camera.
                body.gameObject.components.ForEach(c => c.Send("OnBecameInvisible"));
            }
        }
        objects.RemoveAll(o => o.destroyAt <= time);
    }
}
