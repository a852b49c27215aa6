// Stand-in for the Unity engine (not the engine): the host's loop that calls the scripts' messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// One static scene and its fixed step: Start, FixedUpdate, physics, Update, coroutines, delayed
    /// Destroys, then the frame's key-downs are cleared.
    /// </summary>
    public static class Loop
    {
        public const float deltaTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        private static long steps;
        internal static double time;
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Empties the scene and clears time, input and the engine's static state.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject o in objects.ToArray())
            {
                Kill(o);
            }
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            steps = 0;
            time = 0;
            Physics2D.contacts.Clear();
            Input.Reset();
            SceneManagement.SceneManager.loadedScene = -1;
            Application.quitCalled = false;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / deltaTime); i++)
            {
                Step();
            }
        }

        /// <summary>
        /// Each step runs FixedUpdate and Update exactly once with the same 0.02-second delta. In
        /// Unity, Update runs once per rendered frame, at a rate independent of the fixed step.
        /// </summary>
        public static void Step()
        {
            steps++;
            time = steps * (double)deltaTime;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            Broadcast("FixedUpdate");
            Physics2D.Step(deltaTime);
            Broadcast("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                }
                else if (!c.done && c.wakeAt <= time + 1e-6)
                {
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var d in destroys.Where(d => d.at <= time + 1e-6).ToArray())
            {
                destroys.Remove(d);
                Kill(d.obj);
            }
            objects.RemoveAll(o => o.destroyed);
            Input.EndFrame();
        }

        /// <summary>
        /// Fills a field, private or not, as a scene fills a component's serialized fields.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Members | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>
        /// Takes an object out of the scene so it only serves as a prefab to clone.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            go.inScene = false;
            objects.Remove(go);
            return go;
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(o => o.activeInHierarchy).ToArray();

        private static MonoBehaviour[] Behaviours() =>
            Live().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.awoken && b.enabled).ToArray();

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.gameObject.activeInHierarchy && !b.destroyed)
                {
                    Send(b, message);
                }
            }
        }

        /// <summary>
        /// Sends a message to every enabled behaviour of an active object, by name, as the engine does.
        /// </summary>
        internal static void Send(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (go.activeInHierarchy && b.enabled && b.awoken)
                {
                    Send(b, message, arg);
                }
            }
        }

        private static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = Find(b.GetType(), message, args.Length);
            if (m != null)
            {
                Invoke(m, b, args);
            }
        }

        internal static object Call(MonoBehaviour b, string method) => Invoke(Find(b.GetType(), method, 0), b, null);

        private static MethodInfo Find(Type type, string name, int arity)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(Members | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == arity);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        private static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken && c.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                // Awake is the only wake-up message here. Unity also sends OnEnable right after
                // Awake and each time a behaviour or object becomes enabled, and this stub never
                // sends it.
                Send(b, "Awake");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            Advance(c);
            if (!c.done)
            {
                coroutines.Add(c);
            }
            return c;
        }

        // Runs a coroutine up to its next yield: a WaitForSeconds waits that long, anything else one step.
        private static void Advance(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            c.wakeAt = time + (c.routine.Current is WaitForSeconds w ? w.seconds : deltaTime);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is object)
            {
                destroys.Add((obj, time + t));
            }
        }

        internal static void Kill(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                foreach (Transform child in go.transform.children.ToArray())
                {
                    Kill(child.gameObject);
                }
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
        }

        /// <summary>
        /// Destroys every object but those passed to DontDestroyOnLoad, as loading a scene does.
        /// </summary>
        internal static void Unload()
        {
            foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.kept).ToArray())
            {
                Kill(o);
            }
        }

        /// <summary>
        /// Copies a GameObject with its components and their fields; references to the original and its
        /// components point to the copy's. Awake runs on the copy at once.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Only the object and its own components are copied, not its child objects, unlike
            // Unity's Instantiate, which copies the whole hierarchy.
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            var map = new Dictionary<object, object> { [original] = copy, [original.transform] = copy.transform };
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(pair.Key);
                        f.SetValue(pair.Value, v != null && map.TryGetValue(v, out object m) ? m : v);
                    }
                }
            }
            copy.SetActive(original.activeSelf);
            return copy;
        }
    }
}
