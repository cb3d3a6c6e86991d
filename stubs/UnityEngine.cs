// A plain stand-in for the Unity engine, not Unity itself: only the members that the game's code and
// the example call, keeping the engine rules that the code relies on. Engine runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute { }
public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

public class Object
{
    public string name;

    /// <summary>
    /// Destroy acts at once here, running OnDisable and OnDestroy before it returns; Unity delays
    /// the actual destruction until later in the frame.
    /// </summary>
    public static void Destroy(GameObject obj) => DestroyImmediate(obj);

    public static void DestroyImmediate(GameObject obj)
    {
        if (obj.destroyed) return;
        var all = obj.Subtree().ToList();
        foreach (var g in all) foreach (var b in g.Behaviours) if (b.awake && g.activeInHierarchy) b.Call("OnDisable");
        foreach (var g in all)
        {
            g.destroyed = true;
            Engine.objects.Remove(g);
            foreach (var b in g.Behaviours) if (b.awake) b.Call("OnDestroy");
        }
    }
}

public class GameObject : Object
{
    /// <summary>
    /// A new object's tag is null here; in Unity it is Untagged.
    /// </summary>
    public string tag;
    public Transform transform;
    internal bool destroyed;
    bool activeSelf = true;
    readonly List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Engine.objects.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);
    internal List<MonoBehaviour> Behaviours => components.OfType<MonoBehaviour>().ToList();
    internal IEnumerable<GameObject> Subtree() => transform.children.SelectMany(c => c.gameObject.Subtree()).Prepend(this);
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Adding a component runs no Awake or OnEnable here, unlike Unity on an active object; they
    /// run only when LoadScene or SetActive enables the object.
    /// </summary>
    public Component AddComponent(Type type)
    {
        var c = (Component)Activator.CreateInstance(type);
        c.gameObject = this;
        if (c is Transform t) transform = t; else components.Add(c);
        return c;
    }

    public void SetActive(bool value)
    {
        var was = Subtree().Where(g => g.activeInHierarchy).ToList();
        activeSelf = value;
        foreach (var g in Subtree().Where(g => g.activeInHierarchy != was.Contains(g)))
            foreach (var b in g.Behaviours) if (value) b.Enable(); else if (b.awake) b.Call("OnDisable");
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public void SendMessage(string methodName, object value)
    {
        // A method that no behaviour has is skipped silently here; Unity's SendMessage by default
        // logs an error when nothing receives it.
        foreach (var b in gameObject.Behaviours) b.Call(methodName, value);
    }
}

public class Transform : Component, IEnumerable
{
    public Vector3 position, localScale = new(1, 1, 1);
    public Transform parent;
    internal IEnumerable<Transform> children => Engine.objects.Select(g => g.transform).Where(t => t.parent == this);
    public IEnumerator GetEnumerator() => children.GetEnumerator();
}

public class RectTransform : Transform { public Vector2 anchoredPosition; }
public class Collider : Component { }
public class AudioClip : Object { }

public class AudioSource : Component
{
    public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
}

public class MonoBehaviour : Component
{
    internal bool awake, started;

    internal void Call(string method, params object[] args) =>
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

    internal void Enable()
    {
        if (!awake) { awake = true; Call("Awake"); }
        Call("OnEnable");
    }

    public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, steps = routine });
}

public record WaitForSeconds(float seconds);

// Frames of 1/32 s: Start, Update on active objects, then the coroutines due when the frame began.
public static class Engine
{
    internal static readonly List<GameObject> objects = new();
    static readonly List<Routine> routines = new();

    internal class Routine { internal MonoBehaviour owner; internal IEnumerator steps; internal float wait; }

    internal static void Step(Routine r)
    {
        routines.Remove(r);
        if (r.owner.gameObject.destroyed || !r.steps.MoveNext()) return;
        r.wait = (r.steps.Current as WaitForSeconds)?.seconds ?? 0;
        routines.Add(r);
    }

    public static void Frame()
    {
        var due = routines.ToList();
        Time.deltaTime = Time.timeScale / 32;
        var active = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.Behaviours).ToList();
        foreach (var b in active) if (!b.started && !b.gameObject.destroyed) { b.started = true; b.Call("Start"); }
        foreach (var b in active) if (!b.gameObject.destroyed) b.Call("Update");
        foreach (var r in due) if (r.owner.gameObject.destroyed || (r.wait -= Time.deltaTime) <= 0) Step(r);
    }

    public static void Run(float seconds)
    {
        for (int i = (int)Math.Round(seconds * 32); i > 0; i--) Frame();
    }
}

public static class Time { public static float deltaTime, timeScale = 1; }
public static class Input { public static Vector3 acceleration; }

public static class Mathf
{
    public static int RoundToInt(float f) => (int)Math.Round(f);
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static float Clamp01(float value) => Clamp(value, 0, 1);
}

// Kept in memory for the program's run.
public static class PlayerPrefs
{
    static readonly Dictionary<string, object> prefs = new();
    static T Get<T>(string key, T defaultValue) => prefs.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
    public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
    public static void SetFloat(string key, float value) => prefs[key] = value;
    public static void SetInt(string key, int value) => prefs[key] = value;
    public static void DeleteAll() => prefs.Clear();
}

public record struct Vector2(float x, float y)
{
    public static Vector2 one => new(1, 1);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => new(a.x + (b.x - a.x) * Mathf.Clamp01(t), a.y + (b.y - a.y) * Mathf.Clamp01(t));
    public override string ToString() => $"({x:0.##}, {y:0.##})";
}

public record struct Vector3(float x, float y, float z);
