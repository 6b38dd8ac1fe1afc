// Stand-in for the Unity engine (Unity 4 API): the members the scripts call, and the host's frame
// (Engine). It renders nothing and simulates no physics.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    static bool alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
    public static bool operator ==(Object a, Object b) { return !alive(a) && !alive(b) || ReferenceEquals(a, b); }
    public static bool operator !=(Object a, Object b) { return !(a == b); }

    public static void Destroy(Object o)
    {
        if (o == null) return;
        // Marks the object destroyed at once here; Unity delays the destruction until after the
        // current Update loop.
        o.destroyed = true;
        if (o is GameObject g)
        {
            foreach (GameObject child in g.children()) Destroy(child);
            foreach (Component c in g.components.ToArray()) Destroy(c);
            GameObject.all.Remove(g);
        }
        else if (o is Component c)
        {
            c.gameObject.components.Remove(c);
            Engine.send(c, "OnDestroy");
        }
    }
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        GameObject clone = (GameObject)Instantiate(original);
        // The rotation argument is ignored in this stub, while Unity applies it to the clone.
        clone.transform.position = position;
        return clone;
    }
    // References inside the cloned hierarchy point at the clone's own parts.
    public static Object Instantiate(Object original)
    {
        var map = new Dictionary<Object, Object>();
        Object at(Object r) { return r is object && map.ContainsKey(r) ? map[r] : r; }
        GameObject clone = ((GameObject)original).copy(map);
        clone.name = original.name + "(Clone)";
        // The clone is always made active here; in Unity a clone keeps the original's active
        // state.
        clone.active = true;
        foreach (Object o in map.Values)
            for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Engine.declared))
                {
                    object v = f.GetValue(o);
                    if (v is Object[] a)
                    {
                        v = a = (Object[])a.Clone();
                        for (int i = 0; i < a.Length; i++) a[i] = at(a[i]);
                    }
                    f.SetValue(o, v is Object r ? at(r) : v);
                }
        return clone;
    }
}

public class GameObject : Object
{
    internal static List<GameObject> all = new();
    internal List<Component> components = new();
    public string tag = "Untagged";
    public bool active = true;
    public Transform transform;

    public GameObject(string name = "New Game Object")
    {
        this.name = name;
        transform = AddComponent<Transform>();
        all.Add(this);
    }
    internal bool live { get { return active && (transform.parent == null || transform.parent.gameObject.live); } }
    internal List<GameObject> children() { return all.FindAll(g => g.transform.parent == transform); }
    internal GameObject copy(Dictionary<Object, Object> map)
    {
        GameObject c = new GameObject(name) { tag = tag, active = active };
        map[this] = c;
        c.components.Clear();
        foreach (Component k in components)
        {
            Component n = (Component)k.MemberwiseClone();
            n.gameObject = c;
            map[k] = n;
            c.components.Add(n);
        }
        c.transform = (Transform)map[transform];
        foreach (GameObject child in children()) child.copy(map);
        return c;
    }
    public void SetActive(bool value) { active = value; }
    public T AddComponent<T>() where T : Component, new()
    {
        T c = new T();
        c.gameObject = this;
        components.Add(c);
        return c;
    }
    public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
    public Component GetComponent(Type type) { return components.Find(c => type.IsInstanceOfType(c)); }
    /// <summary>
    /// Inactive children are searched too in this stub; Unity's default returns only components on
    /// active game objects.
    /// </summary>
    public T GetComponentInChildren<T>() where T : Component
    {
        T c = GetComponent<T>();
        foreach (GameObject g in children()) if (c == null) c = g.GetComponentInChildren<T>();
        return c;
    }
    public Renderer renderer { get { return GetComponent<Renderer>(); } }
    public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
    public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
    public void SendMessage(string methodName, object value = null)
    {
        // A method no component defines is ignored here, while Unity's default SendMessage logs an
        // error for a missing receiver.
        foreach (Component c in components.ToArray()) Engine.send(c, methodName, value);
    }
    public static GameObject Find(string name) { return all.Find(g => g.name == name && g.live); }
    /// <summary>
    /// An undefined tag gives an empty array here, unlike Unity, which throws.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) { return all.FindAll(g => g.tag == tag && g.live).ToArray(); }
}

public class Component : Object
{
    public GameObject gameObject;
    internal new object MemberwiseClone() { return base.MemberwiseClone(); }
    public Transform transform { get { return gameObject.transform; } }
    public bool active { get { return gameObject.active; } set { gameObject.active = value; } }
    public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    public Renderer renderer { get { return gameObject.renderer; } }
    public Collider2D collider2D { get { return gameObject.collider2D; } }
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;
    public void Invoke(string methodName, float time) { Engine.invokes.Add(Tuple.Create(this, methodName, Time.time + time)); }
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public Vector3 position
    {
        get { return parent == null ? localPosition : parent.position + localPosition; }
        set { localPosition = parent == null ? value : value - parent.position; }
    }
}

// A 1280 x 720 screen, 100 pixels a unit, with the camera at its centre.
public class Camera : Behaviour
{
    /// <summary>
    /// With no live MainCamera this throws, where Unity's Camera.main gives null.
    /// </summary>
    public static Camera main { get { return GameObject.all.Find(g => g.tag == "MainCamera" && g.live).GetComponent<Camera>(); } }
    public Vector3 ScreenToWorldPoint(Vector3 p)
    {
        Vector3 c = transform.position;
        return new Vector3(c.x + (p.x - 640) / 100, c.y + (p.y - 360) / 100, c.z + p.z);
    }
    public Ray ScreenPointToRay(Vector3 p) { return new Ray { origin = ScreenToWorldPoint(p), direction = new Vector3(0, 0, 1) }; }
}

public class Renderer : Component
{
    public string sortingLayerName;
    public int sortingOrder;
    public int sortingLayerID;
    public Material material;
}

public class SpriteRenderer : Renderer
{
    public Sprite sprite;
}

public class LineRenderer : Renderer
{
    public bool useWorldSpace;
    internal Vector3[] positions;
    /// <summary>
    /// SetColors and SetWidth store nothing here; Unity's set the line's colours and width.
    /// </summary>
    public void SetColors(Color start, Color end) { }
    public void SetWidth(float start, float end) { }
    public void SetVertexCount(int count) { positions = new Vector3[count]; }
    public void SetPosition(int index, Vector3 position) { positions[index] = position; }
}

public class Collider2D : Behaviour
{
    internal Vector2 size = new Vector2(1, 1);
}

public class Rigidbody2D : Component
{
    public bool isKinematic;
    public Vector2 velocity;
}

public class DistanceJoint2D : Behaviour
{
    public Vector2 anchor;
    public Vector2 connectedAnchor;
    public Rigidbody2D connectedBody;
    public float distance;
}

public static class Physics2D
{
    /// <summary>
    /// The direction is ignored: only the origin point is tested against each collider's box, while
    /// Unity casts a ray along the direction.
    /// </summary>
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
    {
        foreach (GameObject g in GameObject.all)
        {
            Collider2D c = g.collider2D;
            Vector3 p = g.transform.position;
            if (g.live && c != null && c.enabled && Math.Abs(origin.x - p.x) * 2 <= c.size.x && Math.Abs(origin.y - p.y) * 2 <= c.size.y)
                return new RaycastHit2D { collider = c };
        }
        return new RaycastHit2D();
    }
}

public class Sprite : Object { }
public class Material : Object { }

public class AudioSource : Behaviour
{
    public bool isPlaying;
    public void Play() { isPlaying = true; }
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static float Distance(Vector2 a, Vector2 b) { return MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
    public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
}

public struct Vector3
{
    public static readonly Vector3 zero;
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
}

public struct Quaternion
{
    public static readonly Quaternion identity;
}

public struct Color
{
    public static readonly Color blue;
}

public struct Rect
{
    public float width, height;
    /// <summary>
    /// x and y are dropped in this stub; Unity's Rect keeps them.
    /// </summary>
    public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }
}

public struct Ray { public Vector3 origin, direction; }
public struct RaycastHit2D { public Collider2D collider; }
public struct Touch { public Vector2 position; }
public enum KeyCode { None, Space, Escape }

public static class Input
{
    internal static bool mouseDown, mouseUp;
    internal static KeyCode key;
    public static Vector3 mousePosition;
    public static Touch[] touches = new Touch[0];
    public static int touchCount;
    /// <summary>
    /// The button number is ignored here; Unity reports only the given button.
    /// </summary>
    public static bool GetMouseButtonDown(int button) { return mouseDown; }
    public static bool GetKeyDown(KeyCode k) { return key == k; }
}

public static class Time
{
    public static float timeScale = 1;
    public static float time;
    /// <summary>
    /// A fixed sixtieth of a second scaled by timeScale here; Unity measures the real frame time.
    /// </summary>
    public static float deltaTime { get { return timeScale / 60; } }
}

public static class Application
{
    public static string loadedLevelName;
    public static string persistentDataPath = System.IO.Path.GetTempPath();
    internal static bool quit;
    internal static Action<string> sceneBuilder;
    public static void LoadLevel(string name)
    {
        foreach (GameObject g in GameObject.all.ToArray()) Object.Destroy(g);
        loadedLevelName = name;
        sceneBuilder(name);
    }
    public static void Quit() { quit = true; }
    /// <summary>
    /// Writes an empty file here; Unity saves a PNG of the screen.
    /// </summary>
    public static void CaptureScreenshot(string path) { System.IO.File.WriteAllBytes(path, new byte[0]); }
}

public static class Random
{
    static System.Random random = new System.Random();
    public static int Range(int min, int max) { return random.Next(min, max); }
}

public static class Debug
{
    public static void Log(object message) { Console.WriteLine(message); }
}

// The host's frame; the mouse goes through the first camera that hits something.
internal static class Engine
{
    internal const BindingFlags declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    internal static List<Tuple<MonoBehaviour, string, float>> invokes = new();
    static GameObject pressed;

    internal static void send(Component c, string method, object value = null)
    {
        MethodInfo m = null;
        for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
            m = t.GetMethod(method, declared);
        m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
    }
    static void each(string method, bool started)
    {
        foreach (GameObject g in GameObject.all.ToArray())
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed && b.enabled && g.live && b.started == started)
                {
                    b.started = true;
                    send(b, method);
                }
    }
    internal static void Frame()
    {
        Time.time += Time.deltaTime;
        each("Start", false);
        if (Input.mouseDown)
            foreach (GameObject g in GameObject.all.ToArray())
            {
                Camera cam = g.GetComponent<Camera>();
                Collider2D hit = cam != null && g.live ? Physics2D.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), default).collider : null;
                if (hit != null)
                {
                    pressed = hit.gameObject;
                    pressed.SendMessage("OnMouseDown");
                    break;
                }
            }
        if (Input.mouseUp && pressed != null)
        {
            pressed.SendMessage("OnMouseUp");
            pressed = null;
        }
        each("Update", true);
        foreach (var i in invokes.ToArray())
            if (i.Item3 <= Time.time)
            {
                invokes.Remove(i);
                if (i.Item1 != null) send(i.Item1, i.Item2);
            }
        each("LateUpdate", true);
        Input.mouseDown = Input.mouseUp = false;
        Input.key = KeyCode.None;
    }
}
