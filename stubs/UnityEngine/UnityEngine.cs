// A stand-in for the Unity engine, which does not run here: the members that src/ calls, and a
// host side (Host) for the example and the tests to load scenes, give input and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute { }

public enum ForceMode { Impulse }

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 zero => default;
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 forward => new(0, 0, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f; // approximate: drag brings bodies to a stop
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

// Holds only the facing that LookRotation gives.
public struct Quaternion
{
    internal Vector3 facing;
    public static Quaternion identity => new() { facing = Vector3.forward };
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) =>
        forward == Vector3.zero ? identity : new() { facing = forward / forward.magnitude };
}

public static class Random
{
    public static System.Random generator = new();
    public static int Range(int min, int max) => generator.Next(min, max);
    public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
}

public static class Time
{
    public static float timeScale = 1;
    /// <summary>
    /// Fixed at 0.02 s scaled; in Unity, Update's deltaTime follows the real frame time.
    /// </summary>
    public static float deltaTime => Host.frame * timeScale;
}

public static class Input
{
    public static Dictionary<string, float> axes = new();
    public static HashSet<string> pressed = new(); // in this frame only
    /// <summary>
    /// A missing axis or button reads 0 or false; Unity throws for names not set up.
    /// </summary>
    public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
}

public static class Application
{
    public static bool quit;
    public static void Quit() => quit = true;
}

public class Object
{
    /// <summary>
    /// Only a null check: unlike Unity, a destroyed object still counts as true.
    /// </summary>
    public static implicit operator bool(Object exists) => exists is not null;
    // A field that points at one of the original's components points at the copy's.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        // Copies every field shallowly, non-serialized ones too; Unity's clone copies only
        // serialized fields.
        var copy = (GameObject)original.MemberwiseClone();
        copy.components = original.components.Select(c => (Component)c.MemberwiseClone()).ToList();
        foreach (var component in copy.components)
        {
            component.gameObject = copy;
            foreach (var field in component.GetType().GetFields(Host.all))
                if (field.GetValue(component) is Component own && own.gameObject == original)
                    field.SetValue(component, copy.components[original.components.IndexOf(own)]);
        }
        Host.objects.Add(copy);
        (copy.transform.position, copy.transform.rotation) = (position, rotation);
        // Awake and Start run here at once; Unity defers Start to just before the object's first
        // Update.
        Host.Wake(copy.components);
        return copy;
    }
    /// <summary>
    /// Removes the object at once and leaves its coroutines and repeating invokes running; Unity
    /// destroys at the frame's end and stops them.
    /// </summary>
    public static void Destroy(GameObject obj) => Host.objects.Remove(obj);
    public static T[] FindObjectsOfType<T>() where T : Component => Host.Live<T>().ToArray();
}

public class GameObject : Object
{
    public string tag;
    public bool activeSelf = true;
    internal List<Component> components = new();
    public GameObject()
    {
        AddComponent<Transform>();
        Host.objects.Add(this);
    }
    public Transform transform => (Transform)components[0];
    public void SetActive(bool value) => activeSelf = value;
    public bool CompareTag(string tag) => this.tag == tag;
    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>() where T : Component => GetComponent<T>(); // antennas have no children
    public T AddComponent<T>() where T : Component, new()
    {
        // Unity calls Awake at once on an active object; here Awake comes only from Host.Wake.
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Transform parent;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localScale = new(1, 1, 1);
    Vector3 offset;
    public Vector3 position
    {
        // Parents add only their position: rotation and scale, which Unity applies to children,
        // are ignored.
        get => parent ? parent.position + offset : offset;
        set => offset = parent ? value - parent.position : value;
    }
    public Vector3 forward => rotation.facing;
    public void SetParent(Transform p) => (offset, parent) = (position - (p ? p.position : Vector3.zero), p);
}

public class Collider : Component
{
    public bool isTrigger;
    internal bool Touches(Collider other)
    {
        // An axis-aligned box sized by localScale alone; unlike Unity, no Rigidbody is needed for
        // events and overlapping bodies are never pushed apart.
        Vector3 d = transform.position - other.transform.position, reach = (transform.localScale + other.transform.localScale) / 2;
        return Math.Abs(d.x) <= reach.x && Math.Abs(d.y) <= reach.y && Math.Abs(d.z) <= reach.z;
    }
}

// Mass 1; drag stands in for ground friction.
public class Rigidbody : Component
{
    public Vector3 velocity;
    public float drag;
    public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
}

public class Collision : Component { }

public class Animator : Component
{
    public Dictionary<string, bool> state; // made on first use, so that copies of a prefab don't share it
    public void SetTrigger(string name) => SetBool(name, true);
    public void SetBool(string name, bool value) => (state ??= new())[name] = value;
}

public class Playable : Component
{
    public bool isPlaying;
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class ParticleSystem : Playable { }

public class AudioSource : Playable { }

public class WaitForSeconds
{
    internal double end;
    internal bool realtime;
    public WaitForSeconds(float seconds) => end = Host.scaled + seconds - 1e-6;
    internal bool done => (realtime ? Host.unscaled : Host.scaled) >= end;
}

public class WaitForSecondsRealtime : WaitForSeconds
{
    public WaitForSecondsRealtime(float time) : base(0) => (realtime, end) = (true, Host.unscaled + time - 1e-6);
}

public class MonoBehaviour : Component
{
    public static void print(object message) => Console.WriteLine(message);
    public void StartCoroutine(IEnumerator routine) => Run(routine, this);
    public void StopAllCoroutines() => Host.routines.RemoveAll(r => r.owner == this);
    // Owned by no behaviour, as StopAllCoroutines leaves it.
    public void InvokeRepeating(string methodName, float time, float repeatRate) => Run(Repeat(methodName, time, repeatRate), null);

    IEnumerator Repeat(string methodName, float time, float repeatRate)
    {
        for (var wait = new WaitForSeconds(time); ; wait = new WaitForSeconds(repeatRate))
        {
            yield return wait;
            Call(methodName);
        }
    }

    void Run(IEnumerator routine, MonoBehaviour owner)
    {
        if (routine.MoveNext()) Host.routines.Add((owner, routine));
    }

    internal void Call(string method, params object[] args) => GetType().GetMethod(method, Host.all)?.Invoke(this, args);
}

public static class Host
{
    public const float frame = 0.02f;
    public const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    public static Dictionary<string, Action> scenes = new();
    public static List<GameObject> objects = new();
    internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new();
    static HashSet<(Collider, Collider)> touching = new();
    internal static string pending;
    public static double scaled, unscaled;

    public static void Load(string scene)
    {
        objects.Clear();
        routines.Clear();
        touching.Clear();
        scenes[scene]();
        Wake(Live<Component>());
    }

    internal static void Wake(IEnumerable<Component> components)
    {
        var behaviours = components.OfType<MonoBehaviour>().ToList();
        behaviours.ForEach(b => b.Call("Awake"));
        behaviours.ForEach(b => b.Call("Start"));
    }

    public static GameObject Prefab(GameObject obj)
    {
        objects.Remove(obj);
        return obj;
    }

    public static void Frame()
    {
        unscaled += frame;
        scaled += Time.deltaTime;
        if (Time.timeScale > 0)
        {
            Each("FixedUpdate");
            Physics();
        }
        Each("Update");
        foreach (var r in routines.ToList())
            if (routines.Contains(r) && (r.routine.Current is not WaitForSeconds wait || wait.done) && !r.routine.MoveNext())
                routines.Remove(r);
        Input.pressed.Clear();
        (var scene, pending) = (pending, null);
        if (scene != null) Load(scene);
    }

    internal static IEnumerable<T> Live<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>();

    static void Each(string method) => Live<MonoBehaviour>().ToList().ForEach(b => b.Call(method));

    static void Physics()
    {
        foreach (var body in Live<Rigidbody>())
        {
            body.velocity *= Math.Max(0, 1 - body.drag * Time.deltaTime);
            body.transform.position += body.velocity * Time.deltaTime;
        }
        var colliders = Live<Collider>().ToList();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider a = colliders[i], b = colliders[j];
                // Only entry events are sent; Unity also sends OnTriggerExit, OnCollisionExit and
                // the Stay messages.
                if (!a.Touches(b)) touching.Remove((a, b));
                else if (touching.Add((a, b)))
                {
                    bool trigger = a.isTrigger || b.isTrigger;
                    Enter(a, b, trigger);
                    Enter(b, a, trigger);
                }
            }
    }

    static void Enter(Collider self, Collider other, bool trigger)
    {
        foreach (var behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            behaviour.Call(trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? other : new Collision { gameObject = other.gameObject });
    }
}
