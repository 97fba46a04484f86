// A plain stand-in for the Unity engine, not Unity itself: only the members that the game's
// scripts call, plus what a host needs to run them (creating objects, the frame loop, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        /// <summary>
        /// The comparison is exact here, unlike Unity's Vector2 ==, which treats vectors closer
        /// than a tiny tolerance as equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object o) => o is Vector2 v && v == this;
        public override int GetHashCode() => (x, y).GetHashCode();

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x, dy = target.y - current.y;
            float distance = MathF.Sqrt(dx * dx + dy * dy);
            if (distance <= maxDistanceDelta) return target;
            return new Vector2(current.x + dx / distance * maxDistanceDelta, current.y + dy / distance * maxDistanceDelta);
        }
    }

    public struct Color { public float a; }
    public class Material { public Color color; }
    public class GUIStyle { }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Every frame is a fixed 0.02 s here, unlike Unity, where deltaTime is the measured time since
    /// the previous frame.
    /// </summary>
    public static class Time { public static float deltaTime => 0.02f; }

    public static class Application
    {
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static bool quitCalled;
        public static void Quit() => quitCalled = true;
    }

    // The host sets this state before it runs frames.
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> keys = new HashSet<string>();
        public static bool mouse0Down;
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
        public static bool GetKey(string name) => keys.Contains(name);
        public static bool GetMouseButtonDown(int button) => button == 0 && mouse0Down;
    }

    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform;
        public readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => activeSelf = value;
        public static GameObject Find(string name) => Engine.objects.Find(o => o.activeSelf && o.name == name);
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        // Objects here have no children, so this looks on the object itself.
        public T GetComponentInChildren<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component { public Vector3 position; }
    public class Behaviour : Component { public bool enabled = true; }
    /// <summary>
    /// Here velocity is only added to the position each frame, with no gravity, mass or collision
    /// response, unlike Unity, where a dynamic Rigidbody2D falls under gravity by default.
    /// </summary>
    public class Rigidbody2D : Component { public Vector2 velocity; }
    public class Collider2D : Behaviour { public float radius = 0.5f; }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class AudioSource : Behaviour
    {
        float level = 1;
        public bool isPlaying;
        public float volume { get => level; set => level = Math.Clamp(value, 0, 1); }
        public void Play() => isPlaying = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Engine.Flags).Invoke(this, null));
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            if (coroutine.Step()) Engine.coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;

        // Runs to the next yield; false once the routine has ended or failed.
        internal bool Step()
        {
            try
            {
                if (!routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"{e.GetType().Name}: {e.Message}");
                return false;
            }
            resumeAt = Engine.time + (routine.Current is WaitForSeconds wait ? wait.seconds : Time.deltaTime);
            return true;
        }
    }

    // The engine's frame loop, driven by the host.
    public static class Engine
    {
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        public static double time;
        public static Action<string> sceneBuilder;
        internal static string sceneToLoad;

        public static IEnumerable<T> Shown<T>() where T : Component =>
            objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>())
                .Where(c => !(c is Behaviour b) || b.enabled);

        public static void Load(string scene)
        {
            objects.Clear();
            coroutines.Clear();
            touching.Clear();
            SceneManagement.SceneManager.activeScene = scene;
            sceneBuilder(scene);
        }

        static void Send(Component target, string message, params object[] args)
        {
            try
            {
                target.GetType().GetMethod(message, Flags)?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine($"{e.InnerException.GetType().Name}: {e.InnerException.Message}");
            }
        }

        public static void Frame()
        {
            time += Time.deltaTime;
            foreach (var body in Shown<Rigidbody2D>().ToList())
            {
                body.transform.position += new Vector3(body.velocity.x * Time.deltaTime, body.velocity.y * Time.deltaTime, 0);
            }
            var colliders = Shown<Collider2D>().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Vector3 d = colliders[i].transform.position - colliders[j].transform.position;
                    // Any two shown colliders closer than their summed radii get OnTriggerEnter2D
                    // here, unlike Unity, which sends trigger messages only when a collider is set
                    // as a trigger and a Rigidbody2D is involved.
                    if (MathF.Sqrt(d.x * d.x + d.y * d.y) < colliders[i].radius + colliders[j].radius)
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach (var (a, b) in now.Except(touching).ToList())
            {
                foreach (var behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(behaviour, "OnTriggerEnter2D", b);
                foreach (var behaviour in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(behaviour, "OnTriggerEnter2D", a);
            }
            touching = now;
            foreach (var behaviour in Shown<MonoBehaviour>().Where(b => !b.started).ToList())
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (var behaviour in Shown<MonoBehaviour>().ToList()) Send(behaviour, "Update");
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.owner.gameObject.activeSelf && time >= coroutine.resumeAt - 1e-6 && !coroutine.Step())
                {
                    coroutines.Remove(coroutine);
                }
            }
            foreach (var behaviour in Shown<MonoBehaviour>().ToList()) Send(behaviour, "LateUpdate");
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                Load(scene);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }
    public class Image : Behaviour { public Material material = new Material(); }
    public class Button : Behaviour { public Action onClick = delegate { }; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public static class SceneManager
    {
        internal static string activeScene;
        public static Scene GetActiveScene() => new Scene { name = activeScene };
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}
