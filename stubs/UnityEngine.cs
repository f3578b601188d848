// Stand-in for the Unity engine (UnityEngine); Engine is what the start drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class SerializeField : Attribute { }
public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

public class Object
{
    public string name;

    public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);
    public static void DontDestroyOnLoad(Object obj) => (obj as GameObject ?? ((Component)obj).gameObject).kept = true;
    public static T[] FindObjectsOfType<T>() => Engine.roots.ToList().SelectMany(Engine.Live).OfType<T>().ToArray();
    public static GameObject Instantiate(GameObject original, Transform parent = null) => Instantiate(original, original.transform.position, original.transform.rotation, parent);
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        var map = new Dictionary<object, object>();
        var copy = Copy(original, map);
        foreach (var c in map.Values.OfType<Component>())
            foreach (var f in c.GetType().GetFields(Engine.Members))
                if (f.GetValue(c) is Object v && map.TryGetValue(v, out var mapped)) f.SetValue(c, mapped);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        copy.transform.parent = parent;
        Engine.Wake(copy);
        return copy;
    }
    static GameObject Copy(GameObject original, Dictionary<object, object> map)
    {
        var copy = (GameObject)(map[original] = original.MemberwiseClone());
        copy.components = original.components.Select(c => (Component)(map[c] = c.MemberwiseClone())).ToList();
        copy.transform.children = original.transform.children.Select(t => Copy(t.gameObject, map).transform).ToList();
        return copy;
    }
}

public class GameObject : Object
{
    internal List<Component> components;
    internal bool active = true, kept;
    public string tag;

    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        this.components = components.Prepend(typeof(Transform)).Select(t => (Component)Activator.CreateInstance(t)).ToList();
        this.components.ForEach(c => c.gameObject = this);
        Engine.roots.Add(transform);
    }
    public Transform transform => (Transform)components[0];
    public bool activeSelf => active;
    internal bool activeInHierarchy => active && (transform.parent?.gameObject.activeInHierarchy ?? true);
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public void SetActive(bool value)
    {
        if (value == active) return;
        if (!value) Engine.Disable(this);
        active = value;
        Engine.Wake(this);
    }
    public static GameObject FindGameObjectWithTag(string tag) => FindObjectsOfType<Transform>().FirstOrDefault(t => t.gameObject.tag == tag)?.gameObject;
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool woke, started;
    public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
}

public class Transform : Component
{
    internal Transform parentField;
    internal List<Transform> children = new();
    public Vector3 position;
    public Quaternion rotation;

    public Transform parent
    {
        get => parentField;
        set
        {
            Siblings.Remove(this);
            parentField = value;
            Siblings.Add(this);
        }
    }
    internal List<Transform> Siblings => parentField?.children ?? Engine.roots;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public int GetSiblingIndex() => Siblings.IndexOf(this);
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 eulerAngles => rotation.euler;
}

public class CharacterController : Component
{
    public bool isGrounded;
    /// <summary>
    /// The plane y = 0 is the only ground and nothing else blocks the motion, whereas Unity's
    /// controller collides with the scene's colliders.
    /// </summary>
    public void Move(Vector3 motion)
    {
        var p = transform.position + motion;
        isGrounded = p.y <= 0;
        if (isGrounded) p.y = 0;
        transform.position = p;
    }
}

// A behaviour here, so that each frame moves it by its velocity.
public class Rigidbody : MonoBehaviour
{
    public Vector3 velocity;
    /// <summary>
    /// No gravity, drag or collisions act here, whereas Unity's rigidbody falls by default and
    /// moves on the fixed physics step.
    /// </summary>
    void Update() => transform.position += velocity * Time.deltaTime;
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 forward => new(0, 0, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : default;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

// Kept as its Euler angles; turns a vector about Z, then X, then Y, as Unity does.
public struct Quaternion
{
    internal Vector3 euler;
    public static Quaternion Euler(float x, float y, float z) => new() { euler = new(x, y, z) };
    public static Vector3 operator *(Quaternion rotation, Vector3 v)
    {
        var e = rotation.euler * (1 / Mathf.Rad2Deg);
        (v.x, v.y) = Turn(v.x, v.y, e.z);
        (v.y, v.z) = Turn(v.y, v.z, e.x);
        (v.z, v.x) = Turn(v.z, v.x, e.y);
        return v;
    }
    static (float, float) Turn(float a, float b, float r) => (a * MathF.Cos(r) - b * MathF.Sin(r), a * MathF.Sin(r) + b * MathF.Cos(r));
}

public struct Color32 { public byte r, g, b, a; }

public struct RaycastHit { }
public class AsyncOperation { }
public class WaitUntil { internal Func<bool> until; public WaitUntil(Func<bool> predicate) => until = predicate; }

public static class Mathf
{
    public const float Rad2Deg = 180 / MathF.PI;
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    /// <summary>
    /// The velocity argument is never read or written. Each call closes deltaTime/smoothTime of the
    /// shortest angle gap. For example, going from 350 to 10 with smoothTime 0.1, the gap is 20 and
    /// the angle moves 20 × 1/6 ≈ 3.33, to 353.33. Unity instead uses a critically damped spring.
    /// </summary>
    public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime) =>
        current + (((target - current) % 360 + 540) % 360 - 180) * Math.Min(1, Time.deltaTime / smoothTime);
}

/// <summary>
/// Every frame is exactly 1/60 s here, whereas Unity measures the real time between frames.
/// </summary>
public static class Time { public static float deltaTime => 1 / 60f; }
public enum KeyCode { Return }

public static class Input
{
    public static bool GetKeyDown(KeyCode key) => Engine.pressed.Contains(key.ToString());
    public static bool GetMouseButtonDown(int button) => Engine.pressed.Contains("Mouse" + button);
    /// <summary>
    /// An axis with no value set reads 0 here, whereas Unity throws for an axis not set up in its
    /// input settings.
    /// </summary>
    public static float GetAxisRaw(string axisName) => Engine.axes.GetValueOrDefault(axisName);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    /// <summary>
    /// Goes to the console like Log, and the context object is ignored.
    /// </summary>
    public static void LogError(object message, Object context) => Log(message);
}

public static class GUIUtility { public static string systemCopyBuffer = ""; }

public class TextEditor
{
    public string text;
    public void SelectAll() { }
    public void Copy() => GUIUtility.systemCopyBuffer = text;
}

// The start's part: build list, scenes, frames, input. A message or handler that throws is logged.
public static class Engine
{
    public static List<Transform> roots = new();
    public static string[] buildList;
    public static Action<string> buildScene;
    public static HashSet<string> pressed = new();
    public static Dictionary<string, float> axes = new();
    public const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal static List<GameObject> doomed = new();
    internal static string nextScene;
    internal static Scene scene;
    static List<(MonoBehaviour owner, IEnumerator routine)> routines = new();

    public static void LoadScene(string name)
    {
        scene = new Scene { name = name, buildIndex = Array.IndexOf(buildList, name) };
        int before = roots.Count;
        buildScene(name);
        roots.Skip(before).ToList().ForEach(t => Wake(t.gameObject));
        Raise(SceneManager.sceneLoaded, scene, LoadSceneMode.Single);
    }

    public static void Frame()
    {
        var live = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (var b in live.Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
        foreach (var b in live.Where(b => b.gameObject.activeInHierarchy)) Send(b, "Update");
        foreach (var r in routines.ToList())
            if (!r.owner.gameObject.activeInHierarchy) routines.Remove(r);
            else if (r.routine.Current is not WaitUntil w || w.until()) { routines.Remove(r); Step(r.owner, r.routine); }
        doomed.ToList().ForEach(Remove);
        doomed.Clear();
        if (nextScene is string next)
        {
            roots.Where(t => !t.gameObject.kept).ToList().ForEach(t => Remove(t.gameObject));
            nextScene = null;
            LoadScene(next);
        }
        pressed.Clear();
    }

    public static void Send(MonoBehaviour b, string message) => Try(() => b.GetType().GetMethod(message, Members, Type.EmptyTypes)?.Invoke(b, null));
    public static void Try(Action action)
    {
        try { action(); }
        catch (Exception e) { e = e.InnerException ?? e; Debug.Log($"{e.GetType().Name}: {e.Message}"); }
    }
    public static void Raise(Delegate handlers, params object[] args)
    {
        foreach (var h in handlers?.GetInvocationList() ?? new Delegate[0]) Try(() => h.DynamicInvoke(args));
    }

    internal static IEnumerable<Component> Live(Transform t) =>
        t.gameObject.active ? t.gameObject.components.Concat(t.children.ToList().SelectMany(Live)) : new Component[0];
    internal static void Step(MonoBehaviour owner, IEnumerator routine)
    {
        bool more = false;
        Try(() => more = routine.MoveNext());
        if (more) routines.Add((owner, routine));
    }
    internal static void Wake(GameObject g)
    {
        if (!g.activeInHierarchy) return;
        foreach (var b in Live(g.transform).OfType<MonoBehaviour>().ToList())
        {
            if (!b.woke) { b.woke = true; Send(b, "Awake"); }
            Send(b, "OnEnable");
        }
    }
    internal static void Disable(GameObject g)
    {
        if (g.activeInHierarchy) Live(g.transform).OfType<MonoBehaviour>().Where(b => b.woke).ToList().ForEach(b => Send(b, "OnDisable"));
    }
    static void Remove(GameObject g)
    {
        Disable(g);
        g.active = false;
        g.transform.Siblings.Remove(g.transform);
    }
}
