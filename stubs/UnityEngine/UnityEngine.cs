// A plain stand-in for the Unity engine, not Unity: only the engine members that the game's scripts
// call, plus the host's part (frame loop, messages by name, instantiating prefabs). No rendering,
// and no physics beyond axis-aligned boxes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object {
    public string name;

    /// <summary>
    /// Clones the whole hierarchy with every component's fields; references that point inside the
    /// original point at the clone's own parts.
    /// </summary>
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
        var clones = new Dictionary<Object, Object>();
        var copy = Clone((GameObject)original, null, clones);
        foreach (var component in clones.Values.OfType<Component>().Where(c => !(c is Transform)))
            foreach (var field in Fields(component.GetType()))
                if (field.GetValue(component) is Object value && clones.ContainsKey(value))
                    field.SetValue(component, clones[value]);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> clones) {
        var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
        copy.transform.parent = parent;
        copy.transform.localPosition = original.transform.localPosition;
        copy.transform.localRotation = original.transform.localRotation;
        clones[original] = copy;
        clones[original.transform] = copy.transform;
        foreach (var component in original.components.Where(c => !(c is Transform))) {
            var clone = (Component)Activator.CreateInstance(component.GetType());
            foreach (var field in Fields(component.GetType()))
                field.SetValue(clone, field.GetValue(component));
            clone.gameObject = copy;
            copy.components.Add(clone);
            clones[component] = clone;
        }
        foreach (var child in original.transform.children)
            Clone(child.gameObject, copy.transform, clones);
        return copy;
    }

    static IEnumerable<FieldInfo> Fields(Type type) {
        for (; type != null; type = type.BaseType)
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                yield return field;
    }

    /// <summary>
    /// Removes the object and its children at once in this stub, while Unity delays destruction
    /// until after the current Update loop. Only GameObjects are accepted here.
    /// </summary>
    public static void Destroy(Object obj) {
        var gameObject = (GameObject)obj;
        foreach (var part in gameObject.Hierarchy().ToList())
            Host.scene.Remove(part);
        gameObject.transform.parent = null;
    }
}

public class GameObject : Object {
    public string tag = "Untagged";
    internal bool active = true;
    internal readonly List<Component> components = new List<Component>();
    public readonly Transform transform;

    public GameObject(string name) {
        this.name = name;
        transform = AddComponent<Transform>();
        Host.scene.Add(this);
    }

    public GameObject gameObject => this;
    internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) => active = value;

    public T AddComponent<T>() where T : Component, new() {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Inactive children count in this stub, while Unity by default returns only components on
    /// active objects.
    /// </summary>
    public T GetComponentInChildren<T>() => Hierarchy().SelectMany(g => g.components).OfType<T>().FirstOrDefault();

    public T GetComponentInParent<T>() {
        var t = transform;
        while (t != null && t.GetComponent<T>() == null)
            t = t.parent;
        return t == null ? default(T) : t.GetComponent<T>();
    }

    /// <summary>Active objects of the scene only; prefabs are assets and never found.</summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) => Host.scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

    internal IEnumerable<GameObject> Hierarchy() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Hierarchy()));
}

public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component {
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
    internal bool started;
}

/// <summary>
/// Position and rotation are kept relative to the parent, so a prefab's parts move and turn with it.
/// </summary>
public class Transform : Component {
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();
    internal Vector3 localPosition;
    internal Quaternion localRotation = Quaternion.identity;

    /// <summary>
    /// Setting the parent keeps the local position in this stub, so the object jumps with its new
    /// parent; Unity's parent setter keeps the world position instead.
    /// </summary>
    public Transform parent {
        get => parentTransform;
        set {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public Vector3 position {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }
}

public struct Vector3 {
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    internal float[] Axes() => new[] { x, y, z };
    public override string ToString() => FormattableString.Invariant($"({x:0.0}, {y:0.0}, {z:0.0})");
}

public struct Quaternion {
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    /// <summary>Degrees about z, then x, then y, as Unity turns.</summary>
    public static Quaternion Euler(float x, float y, float z) => Turn(0, 1, 0, y) * Turn(1, 0, 0, x) * Turn(0, 0, 1, z);

    static Quaternion Turn(float x, float y, float z, float degrees) {
        float sin = (float)Math.Sin(degrees * Math.PI / 360);
        return new Quaternion(x * sin, y * sin, z * sin, (float)Math.Cos(degrees * Math.PI / 360));
    }

    internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v) {
        var turned = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
        return new Vector3(turned.x, turned.y, turned.z);
    }
}

public struct Ray {
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction);
}

public struct RaycastHit {
    public Collider collider;
    public Transform transform => collider.transform;
}

public static class Physics {
    /// <summary>Hits the nearest enabled collider of an active object, triggers included.</summary>
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
        hitInfo = new RaycastHit();
        foreach (var collider in Host.Active<Collider>()) {
            float distance = collider.Distance(ray);
            if (distance < maxDistance) {
                maxDistance = distance;
                hitInfo.collider = collider;
            }
        }
        return hitInfo.collider != null;
    }
}

/// <summary>An axis-aligned box of the given size around its object's position.</summary>
public class Collider : Behaviour {
    public bool isTrigger;
    public Vector3 size = new Vector3(1, 1, 1);

    internal float Distance(Ray ray) {
        float[] origin = ray.origin.Axes(), direction = ray.direction.Axes(), centre = transform.position.Axes(), extent = size.Axes();
        float near = 0, far = float.PositiveInfinity;
        for (int i = 0; i < 3; i++) {
            float low = centre[i] - extent[i] / 2 - origin[i], high = centre[i] + extent[i] / 2 - origin[i];
            if (direction[i] == 0) {
                if (low > 0 || high < 0)
                    return float.PositiveInfinity;
                continue;
            }
            near = Math.Max(near, Math.Min(low / direction[i], high / direction[i]));
            far = Math.Min(far, Math.Max(low / direction[i], high / direction[i]));
        }
        return near <= far ? near : float.PositiveInfinity;
    }

    internal bool Overlaps(Collider other) {
        float[] apart = (transform.position - other.transform.position).Axes(), extent = (size + other.size).Axes();
        return Enumerable.Range(0, 3).All(i => Math.Abs(apart[i]) < extent[i] / 2);
    }
}

/// <summary>
/// Orthographic, one screen unit to one world unit: the ray starts at the screen point in the
/// camera's plane and runs along the camera's forward axis.
/// </summary>
public class Camera : Behaviour {
    public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position + transform.rotation * position, transform.rotation * Vector3.forward);
}

public class Light : Behaviour { }

public class Canvas : Behaviour { }

public class Material : Object {
    public Material(string name) => this.name = name;
}

/// <summary>Moves its object to its destination in the frame it is set in.</summary>
public class NavMeshAgent : Behaviour {
    Vector3 target;
    internal bool hasTarget;

    public Vector3 destination {
        get => target;
        set => (target, hasTarget) = (value, true);
    }
}

public static class Input {
    public static Vector3 mousePosition;
    /// <summary>Set by the host's driver: the left button went down this frame.</summary>
    public static bool mouseButtonDown;

    /// <summary>
    /// Only the left button exists in this stub; Unity also reports the right and middle buttons
    /// for 1 and 2.
    /// </summary>
    public static bool GetMouseButtonDown(int button) => button == 0 && mouseButtonDown;
}

public static class Debug {
    /// <summary>
    /// Writes to standard output in this stub, where Unity logs to its console; the tests read the
    /// game's log lines from there.
    /// </summary>
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Random {
    static readonly System.Random random = new System.Random();

    public static int Range(int min, int max) => random.Next(min, max);
}

/// <summary>The host's part: the scene's objects and the frame loop.</summary>
public static class Host {
    internal static readonly List<GameObject> scene = new List<GameObject>();
    static GameObject hovered;
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    /// <summary>Empties the scene, for a new one.</summary>
    public static void Clear() {
        scene.Clear();
        hovered = null;
        touching.Clear();
    }

    /// <summary>Makes the object and its parts an asset: out of the scene, only cloned.</summary>
    public static void Prefab(GameObject root) {
        foreach (var part in root.Hierarchy())
            scene.Remove(part);
    }

    internal static List<T> Active<T>() where T : Behaviour =>
        scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().Where(b => b.enabled).ToList();

    /// <summary>
    /// One frame: Start once on each new enabled script, Update on each, then the pointer's
    /// OnMouseOver / OnMouseExit, the agents' moves and OnTriggerEnter.
    /// </summary>
    public static void Frame() {
        StartScripts();
        foreach (var script in Active<MonoBehaviour>())
            if (script.started && scene.Contains(script.gameObject))
                Send(script, "Update");

        var camera = Active<Camera>().FirstOrDefault();
        RaycastHit hit;
        var over = camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue) ? hit.collider.gameObject : null;
        if (hovered != null && hovered != over)
            SendAll(hovered, "OnMouseExit");
        if (over != null)
            SendAll(over, "OnMouseOver");
        hovered = over;

        foreach (var agent in Active<NavMeshAgent>().Where(a => a.hasTarget))
            agent.transform.position = agent.destination;

        // Any two overlapping boxes raise OnTriggerEnter in this stub, after Update. Unity needs a
        // Rigidbody on one of them and sends trigger messages in its physics step, before Update.
        var colliders = Active<Collider>();
        var now = new HashSet<(Collider, Collider)>();
        foreach (var trigger in colliders.Where(c => c.isTrigger))
            foreach (var other in colliders.Where(c => c != trigger && trigger.Overlaps(c))) {
                now.Add((trigger, other));
                if (!touching.Contains((trigger, other)))
                    SendAll(trigger.gameObject, "OnTriggerEnter", other);
            }
        touching = now;

        StartScripts();
        Input.mouseButtonDown = false;
    }

    static void StartScripts() {
        List<MonoBehaviour> fresh;
        while ((fresh = Active<MonoBehaviour>().Where(s => !s.started).ToList()).Count > 0)
            foreach (var script in fresh) {
                script.started = true;
                Send(script, "Start");
            }
    }

    static void SendAll(GameObject target, string message, params object[] args) {
        foreach (var script in target.components.OfType<MonoBehaviour>().ToList())
            Send(script, message, args);
    }

    /// <summary>
    /// Calls the script's method of that name and parameter types, private ones too; as in the
    /// engine, an exception is logged and the frame goes on.
    /// </summary>
    static void Send(MonoBehaviour script, string message, params object[] args) {
        var method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null);
        try {
            method?.Invoke(script, args);
        } catch (TargetInvocationException e) {
            Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
    }
}
