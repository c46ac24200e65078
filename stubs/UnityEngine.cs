// Stand-in for the Unity engine (UnityEngine): a plain engine with only the members this game calls.
// There is no renderer, screen or device; Host runs the frames and the scenes that the start
// registers. Scenes, UI and TextMeshPro stand in UnityEngine.Modules.cs beside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    /// <summary>
    /// Destroys an object with its components and children, at once.
    /// </summary>
    public static void Destroy(Object obj)
    {
        // Unity defers Destroy until after the current Update loop and calls OnDestroy; here
        // nothing is deferred and OnDestroy is never called.
        if (!obj) return;
        obj.destroyed = true;
        if (obj is GameObject go)
        {
            Host.objects.Remove(go);
            go.transform.parent?.children.Remove(go.transform);
            foreach (var component in go.components)
            {
                component.destroyed = true;
                (component as MonoBehaviour)?.StopAllCoroutines();
            }
            foreach (var child in go.transform.children.ToArray()) Destroy(child.gameObject);
        }
    }

    public static void DontDestroyOnLoad(Object target)
    {
        ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
    }

    /// <summary>
    /// The live objects or components of the type whose object is active with all its parents.
    /// </summary>
    public static Object[] FindObjectsOfType(Type type)
    {
        return Host.objects.Where(go => go.activeInHierarchy)
            .SelectMany(go => go.components.Cast<Object>().Prepend(go)).Where(type.IsInstanceOfType).ToArray();
    }

    public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;
    public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
    public static bool operator !=(Object a, Object b) => !(a == b);
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool kept;
    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

    public GameObject(string name, Transform parent = null)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        transform.parent = parent;
        parent?.children.Add(transform);
        Host.objects.Add(this);
    }

    /// <summary>
    /// Only the flag changes; OnEnable and OnDisable are not called, unlike Unity.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    /// <summary>
    /// Adds the component; a behaviour is awoken at once and started before its first Update.
    /// </summary>
    public Component AddComponent(Type type)
    {
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        if (component is MonoBehaviour behaviour)
        {
            Host.behaviours.Add(behaviour);
            // Awake runs here even when the object or a parent is inactive, while Unity waits
            // until the object becomes active.
            behaviour.Call("Awake");
        }
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    /// <summary>
    /// These are plain fields: moving a parent does not move its children and there is no local
    /// position, unlike Unity's Transform.
    /// </summary>
    public Vector3 position, eulerAngles;
    internal readonly List<Transform> children = new List<Transform>();
    public Transform parent { get; internal set; }

    /// <summary>
    /// Follows a path of child names such as "a/b/c"; null where a child is absent.
    /// </summary>
    public Transform Find(string path)
    {
        Transform found = this;
        foreach (var name in path.Split('/'))
        {
            found = found.children.FirstOrDefault(child => child.gameObject.name == name);
            if (found == null) return null;
        }
        return found;
    }
}

public class MonoBehaviour : Component
{
    internal bool started;
    internal readonly List<Coroutine> coroutines = new List<Coroutine>();

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var coroutine = new Coroutine { routine = routine };
        coroutines.Add(coroutine);
        if (!coroutine.Step()) coroutines.Remove(coroutine);
        return coroutine;
    }

    public void StopAllCoroutines() => coroutines.Clear();

    internal void Call(string method)
    {
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
            ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    internal void StepCoroutines()
    {
        foreach (var coroutine in coroutines.ToArray())
            if (coroutines.Contains(coroutine) && !coroutine.Step()) coroutines.Remove(coroutine);
    }
}

public class Coroutine
{
    internal IEnumerator routine;
    float until;

    /// <summary>
    /// Resumes the routine once its wait is over; false when it has ended.
    /// </summary>
    internal bool Step()
    {
        if ((routine.Current is WaitForSecondsRealtime ? Time.realtimeSinceStartup : Time.time) < until) return true;
        if (!routine.MoveNext()) return false;
        until = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds
            : routine.Current is WaitForSecondsRealtime real ? Time.realtimeSinceStartup + real.seconds : 0;
        return true;
    }
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class WaitForSecondsRealtime
{
    internal readonly float seconds;
    public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
}

public class Camera : Component
{
    public Matrix4x4 projectionMatrix;
    public float fieldOfView = 60;
    /// <summary>
    /// The aspect is fixed, where Unity computes it from the screen.
    /// </summary>
    public float aspect = 9 / 16f;
    /// <summary>
    /// Returns the first camera on an active object whatever its tag, while Unity needs the
    /// MainCamera tag.
    /// </summary>
    public static Camera main => (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault();
}

public class Animator : Component
{
    public string trigger;
    /// <summary>
    /// Only the name is recorded; there is no state machine, no transition and no reset.
    /// </summary>
    public void SetTrigger(string name) => trigger = name;
}

public struct Matrix4x4
{
    float[] entries;

    public float this[int index]
    {
        get { return entries == null ? 0 : entries[index]; }
        set
        {
            var copy = new float[16];
            entries?.CopyTo(copy, 0);
            copy[index] = value;
            entries = copy;
        }
    }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    /// <summary>
    /// Moves towards the target as a critically damped spring over Time.deltaTime.
    /// </summary>
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
    {
        return new Vector3(Damp(current.x, target.x, ref currentVelocity.x, smoothTime),
            Damp(current.y, target.y, ref currentVelocity.y, smoothTime), Damp(current.z, target.z, ref currentVelocity.z, smoothTime));
    }

    /// <summary>
    /// There is no maxSpeed and no clamp against overshooting the target, both of which Unity's
    /// SmoothDamp has.
    /// </summary>
    static float Damp(float current, float target, ref float velocity, float smoothTime)
    {
        float omega = 2f / smoothTime, x = omega * Time.deltaTime;
        float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
        float change = current - target, temp = (velocity + omega * change) * Time.deltaTime;
        velocity = (velocity - omega * temp) * decay;
        return target + (change + temp) * decay;
    }

    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
}

public struct Bounds
{
    Vector3 min, max;
    public Bounds(Vector3 center, Vector3 size) { min = center - size * 0.5f; max = center + size * 0.5f; }
    public Vector3 center => (min + max) * 0.5f;
    public Vector3 size => max - min;

    public void Encapsulate(Vector3 point)
    {
        min = new Vector3(Math.Min(min.x, point.x), Math.Min(min.y, point.y), Math.Min(min.z, point.z));
        max = new Vector3(Math.Max(max.x, point.x), Math.Max(max.y, point.y), Math.Max(max.z, point.z));
    }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public static class Mathf
{
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
}

/// <summary>
/// Kept in a file beside the executable, so that values last from one launch to the next.
/// </summary>
public static class PlayerPrefs
{
    static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
    static readonly Dictionary<string, object> values = Load();

    static Dictionary<string, object> Load()
    {
        var loaded = new Dictionary<string, object>();
        foreach (var line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
        {
            var parts = line.Split('\t', 3);
            loaded[parts[0]] = parts[1] == "i" ? int.Parse(parts[2])
                : parts[1] == "f" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : (object)parts[2];
        }
        return loaded;
    }

    static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out var value) && value is T found ? found : defaultValue;

    static void Set(string key, object value)
    {
        values[key] = value;
        // Each Set rewrites the whole file at once, where Unity writes on Save or on quit.
        File.WriteAllLines(file, values.Select(pair => pair.Key + "\t" + (pair.Value is int ? "i" : pair.Value is float ? "f" : "s")
            + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
    }

    public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
    public static void SetInt(string key, int value) => Set(key, value);
    public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
    public static void SetFloat(string key, float value) => Set(key, value);
    public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
    public static void SetString(string key, string value) => Set(key, value);

    public static void DeleteAll()
    {
        values.Clear();
        File.Delete(file);
    }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Time
{
    public static float timeScale = 1;
    public static float time, deltaTime, realtimeSinceStartup;
}

public enum KeyCode { Escape }

public static class Input
{
    internal static KeyCode? down;
    public static bool GetKeyDown(KeyCode key) => down == key;
}

public static class Application
{
    public static event Action quitting;
    public static void Quit() => quitting?.Invoke();
}

/// <summary>
/// There is no device here: a call is logged and returns default; a static object field gives
/// an object whose calls are logged in turn.
/// </summary>
public class AndroidJavaObject
{
    protected readonly string className;
    public AndroidJavaObject(string className) { this.className = className; }

    public T Call<T>(string methodName, params object[] args)
    {
        Debug.Log($"{className}.{methodName}({string.Join(", ", args)})");
        return default;
    }
}

public class AndroidJavaClass : AndroidJavaObject
{
    public AndroidJavaClass(string className) : base(className) { }

    public T GetStatic<T>(string fieldName)
    {
        Debug.Log($"{className}.{fieldName}");
        return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default;
    }
}

/// <summary>
/// Attributes only mark here: RequireComponent adds nothing, while Unity's AddComponent adds the
/// required component too.
/// </summary>
public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
public class HideInInspector : Attribute { }
public class SerializeField : Attribute { }
public class Space : Attribute { }
public class Header : Attribute { public Header(string header) { } }

/// <summary>
/// The host's part: runs frames at a fixed step, presses keys and holds the scene builders.
/// </summary>
public static class Host
{
    public const float Step = 1 / 30f;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
    static KeyCode? pressed;

    /// <summary>
    /// The key reads as down during the next frame.
    /// </summary>
    public static void Press(KeyCode key) => pressed = key;

    /// <summary>
    /// Runs frames for the given seconds of real time: Start, Update, coroutines, LateUpdate.
    /// </summary>
    public static void Run(float seconds)
    {
        for (int frame = (int)Math.Round(seconds / Step); frame > 0; frame--)
        {
            Time.realtimeSinceStartup += Step;
            Time.deltaTime = Step * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.down = pressed;
            pressed = null;
            foreach (var behaviour in Live().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in Live().Where(b => b.started)) behaviour.Call("Update");
            foreach (var behaviour in Live().Where(b => b.started)) behaviour.StepCoroutines();
            foreach (var behaviour in Live().Where(b => b.started)) behaviour.Call("LateUpdate");
            behaviours.RemoveAll(b => !b);
        }
        Input.down = null;
    }

    static IEnumerable<MonoBehaviour> Live() => behaviours.ToArray().Where(b => b && b.gameObject.activeInHierarchy);
}
