// Stand-in for the Unity engine's player loop (not Unity's code): scenes built by the host's
// builders, the messages found by name, coroutines, plain box physics, and the frame's order.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal void ResetMessages() => awoken = started = false;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.Step(c);
            if (!c.done)
            {
                Engine.coroutines.Add(c);
            }
            return c;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Engine.coroutines.Where(c => c.routine == routine))
            {
                c.done = true;
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal long resumeFrame;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>The host's side of the engine: scene builders, the frame, and the scene's objects.</summary>
    public static class Engine
    {
        public const int FrameRate = 30;

        /// <summary>The builder of each scene, by the name the scripts load it by.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static long frame { get; private set; }
        public static bool quit { get; internal set; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool building;
        private static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset()
        {
            roots.Clear();
            destroyed.Clear();
            coroutines.Clear();
            overlaps.Clear();
            frame = 0;
            quit = false;
            PlayerPrefs.values.Clear();
            Input.Reset();
        }

        /// <summary>Takes an object the builder made out of the scene, as a prefab.</summary>
        public static void Prefab(GameObject go) => roots.Remove(go);

        /// <summary>Every object in the scene, parents before children, in the order they are drawn.</summary>
        public static IEnumerable<GameObject> All() => roots.ToList().SelectMany(go => Tree(go.transform, false));

        internal static IEnumerable<GameObject> Active() => roots.ToList().SelectMany(go => Tree(go.transform, true));

        private static IEnumerable<GameObject> Tree(Transform t, bool activeOnly)
        {
            if (activeOnly && !t.gameObject.activeSelf)
            {
                return Enumerable.Empty<GameObject>();
            }
            return t.children.ToList().SelectMany(c => Tree(c, activeOnly)).Prepend(t.gameObject);
        }

        private static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> objects) =>
            objects.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        internal static void Load(string name, bool additive)
        {
            Console.WriteLine("scene " + name);
            if (!additive)
            {
                foreach (var go in All())
                {
                    go.removed = true;
                }
                roots.Clear();
            }
            var before = roots.Count;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            foreach (var go in roots.Skip(before).ToList())
            {
                Activate(go);
            }
        }

        /// <summary>Awake the first time, then OnEnable, for each behaviour now active under go.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (var b in Behaviours(Tree(go.transform, true)))
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                Send(b, "OnEnable");
            }
        }

        private static bool Live(MonoBehaviour b) => !b.gameObject.removed && b.gameObject.activeInHierarchy;

        private static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                methods[key] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                // As in the engine, a script's error is reported and the frame goes on.
                Console.WriteLine($"error: {b.GetType().Name}.{message}: {e.Message}");
            }
        }

        internal static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Console.WriteLine($"error: {c.owner.GetType().Name} coroutine: {e.Message}");
                return;
            }
            var wait = c.routine.Current as WaitForSeconds;
            // Unlike Unity, which resumes WaitForSeconds by game time, this stub waits whole
            // frames at FrameRate, rounded up and never fewer than one. So 0.5 s is 15 frames and
            // 0.1 s is 3, and any other yield waits one frame.
            c.resumeFrame = frame + (wait == null ? 1 : Math.Max(1, (long)Math.Ceiling(wait.seconds * FrameRate - 0.001)));
        }

        private static void Resume(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.owner.gameObject.removed)
                {
                    c.done = true;
                }
                else if (endOfFrame == c.routine.Current is WaitForEndOfFrame && (endOfFrame || frame >= c.resumeFrame))
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            Input.NextFrame();
            foreach (var b in Behaviours(Active()).Where(b => !b.started))
            {
                if (Live(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Each("Update");
            Resume(false);
            Each("LateUpdate");
            Physics();
            Resume(true);
            foreach (var go in destroyed)
            {
                foreach (var part in Tree(go.transform, false))
                {
                    part.removed = true;
                }
                go.transform.parent?.children.Remove(go.transform);
                roots.Remove(go);
            }
            destroyed.Clear();
            frame++;
        }

        private static void Each(string message)
        {
            foreach (var b in Behaviours(Active()))
            {
                if (b.started && Live(b))
                {
                    Send(b, message);
                }
            }
        }

        /// <summary>Each collider is an axis-aligned box from its world position and scale; a new overlap is an enter.</summary>
        private static void Physics()
        {
            // Unlike Unity, boxes here ignore rotation and collider shape, and the messages are
            // sent with no Rigidbody, which Unity needs on one side. Only enter messages are sent,
            // never stay or exit.
            var colliders = Active().SelectMany(go => go.components.OfType<Collider>()).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (var i = 0; i < colliders.Count; i++)
            {
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    if (Overlap(colliders[i].transform, colliders[j].transform))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            var entered = now.Where(pair => !overlaps.Contains(pair)).ToList();
            overlaps = now;
            foreach (var (a, b) in entered)
            {
                Enter(a, b);
                Enter(b, a);
            }
        }

        private static bool Overlap(Transform a, Transform b)
        {
            Vector3 d = a.position - b.position, sa = a.lossyScale, sb = b.lossyScale;
            return Math.Abs(d.x) * 2 < Math.Abs(sa.x) + Math.Abs(sb.x)
                && Math.Abs(d.y) * 2 < Math.Abs(sa.y) + Math.Abs(sb.y)
                && Math.Abs(d.z) * 2 < Math.Abs(sa.z) + Math.Abs(sb.z);
        }

        private static void Enter(Collider self, Collider other)
        {
            var trigger = self.isTrigger || other.isTrigger;
            foreach (var b in Behaviours(new[] { self.gameObject }))
            {
                if (Live(b))
                {
                    Send(b, trigger ? "OnTriggerEnter" : "OnCollisionEnter",
                        trigger ? other : new Collision { collider = other, gameObject = other.gameObject });
                }
            }
        }
    }
}
