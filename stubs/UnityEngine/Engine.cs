// Stand-in for the game engine: the scene, the life cycle of scripts, coroutines, trigger
// messages, destroys and the frame loop on a simulated clock. The host drives it through the
// public members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameStep = 1f / 60f;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double resumeAt;
            public int steppedFrame;
            public bool done;
        }

        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<(Object target, double at)> destroys = new List<(Object, double)>();
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool running;
        static int frameCount;
        internal static double clock;

        /// <summary>Set by Application.Quit: the host stops reading commands.</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>How many script exceptions have been logged since the last Reset.</summary>
        public static int loggedExceptions { get; private set; }

        public static IEnumerable<GameObject> sceneObjects => scene;

        /// <summary>Empties the scene and sets the clock, input and devices back, for a new start.</summary>
        public static void Reset()
        {
            scene.Clear();
            destroys.Clear();
            routines.Clear();
            overlaps.Clear();
            running = false;
            frameCount = 0;
            clock = 0;
            quitRequested = false;
            loggedExceptions = 0;
            Input.Clear();
            Microphone.Clear();
        }

        /// <summary>Takes an object and its children out of the scene: it is then a prefab.</summary>
        public static void MakePrefab(GameObject prefab)
        {
            foreach (GameObject g in Tree(prefab))
            {
                scene.Remove(g);
                g.inScene = false;
            }
        }

        /// <summary>Starts the scene: Awake on every script of an active object, then OnEnable.</summary>
        public static void StartScene()
        {
            running = true;
            Wake(scene.Where(g => g.activeInHierarchy).ToList());
        }

        public static void SetKey(KeyCode key, bool held) => Input.Set(key, held);

        /// <summary>Runs frames for that much simulated time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / frameStep));
            for (int i = 0; i < frames && !quitRequested; i++)
                Frame();
        }

        public static void Frame()
        {
            frameCount++;
            clock += frameStep;
            foreach (MonoBehaviour script in Live())
                if (!script.started && Runs(script))
                {
                    script.started = true;
                    Send(script, "Start");
                }
            // Each frame runs FixedUpdate exactly once, right before Update. Unity runs
            // FixedUpdate on its own fixed timestep, so there it can run zero or several times in
            // one frame.
            foreach (string message in new[] { "FixedUpdate", "Update" })
                foreach (MonoBehaviour script in Live())
                    if (script.started && Runs(script))
                        Send(script, message);
            foreach (Routine routine in routines.ToList())
                if (!routine.done && routine.steppedFrame < frameCount && clock >= routine.resumeAt - 1e-4)
                    Step(routine);
            routines.RemoveAll(r => r.done);
            // Trigger messages go out after Update and coroutines, and neither collider needs a
            // Rigidbody. In Unity they come from the physics step before Update, need a Rigidbody
            // on one side, and are joined by OnTriggerStay, which this stub never sends.
            Triggers();
            foreach (var pending in destroys.Where(d => clock >= d.at - 1e-4).ToList())
            {
                destroys.Remove(pending);
                DestroyNow(pending.target);
            }
            Input.EndFrame();
        }

        public static void Log(Exception exception)
        {
            while (exception is TargetInvocationException && exception.InnerException != null)
                exception = exception.InnerException;
            loggedExceptions++;
            string where = exception.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Console.WriteLine(exception.GetType().Name + ": " + exception.Message + (where == null ? "" : " (" + where + ")"));
        }

        internal static void Enter(GameObject gameObject)
        {
            gameObject.inScene = true;
            scene.Add(gameObject);
        }

        internal static List<GameObject> Tree(GameObject root)
        {
            List<GameObject> tree = new List<GameObject> { root };
            foreach (Transform child in root.transform.children.ToList())
                tree.AddRange(Tree(child.gameObject));
            return tree;
        }

        static IEnumerable<MonoBehaviour> Scripts(GameObject gameObject) => gameObject.components.OfType<MonoBehaviour>().ToList();

        static List<MonoBehaviour> Live() => scene.Where(g => g.activeInHierarchy).SelectMany(Scripts).ToList();

        static bool Runs(MonoBehaviour script) => script.enabled && script.awoken && script.gameObject.inScene && script.gameObject.activeInHierarchy;

        static void Wake(List<GameObject> objects)
        {
            foreach (MonoBehaviour script in objects.SelectMany(Scripts))
                if (!script.awoken)
                {
                    script.awoken = true;
                    Send(script, "Awake");
                }
            foreach (MonoBehaviour script in objects.SelectMany(Scripts))
                if (script.enabled)
                    Send(script, "OnEnable");
        }

        internal static void ActiveChanged(GameObject gameObject, bool nowActive)
        {
            if (!running || !gameObject.inScene)
                return;
            // Deactivating an object sends OnDisable but leaves its coroutines running. Unity
            // stops every coroutine of a MonoBehaviour when its GameObject is deactivated.
            if (nowActive)
                Wake(new List<GameObject> { gameObject });
            else
                foreach (MonoBehaviour script in Scripts(gameObject))
                    if (script.enabled && script.awoken)
                        Send(script, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!running || !(behaviour is MonoBehaviour script) || !script.awoken || !script.gameObject.inScene || !script.gameObject.activeInHierarchy)
                return;
            Send(script, script.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void Added(Component component)
        {
            if (running && component is MonoBehaviour script && script.gameObject.inScene && script.gameObject.activeInHierarchy)
            {
                script.awoken = true;
                Send(script, "Awake");
                Send(script, "OnEnable");
            }
        }

        static void Send(MonoBehaviour script, string message, object argument = null)
        {
            Type type = script.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == (argument == null ? 0 : 1));
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(script, argument == null ? null : new[] { argument });
            }
            catch (Exception e)
            {
                Log(e);
            }
        }

        /// <summary>
        /// Here a coroutine starts even on an inactive object. Unity refuses to start one on an
        /// inactive GameObject and logs an error instead.
        /// </summary>
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine routine in routines.Where(r => r.owner == owner))
                routine.done = true;
        }

        static void Step(Routine routine)
        {
            routine.steppedFrame = frameCount;
            try
            {
                if (!routine.body.MoveNext())
                {
                    routine.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                routine.done = true;
                Log(e);
                return;
            }
            // Only WaitForSeconds delays a routine here; any other yielded value resumes it on the
            // next frame.
            routine.resumeAt = routine.body.Current is WaitForSeconds wait ? clock + wait.seconds : clock;
        }

        static void Triggers()
        {
            List<Collider> colliders = scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in colliders)
                foreach (Collider b in colliders)
                    if (a.id < b.id && (a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b))
                        now.Add((a, b));
            foreach (var (a, b) in now.Except(overlaps).ToList())
                Touch(a, b, "OnTriggerEnter");
            foreach (var (a, b) in overlaps.Except(now).ToList())
                if (a.gameObject.inScene && b.gameObject.inScene)
                    Touch(a, b, "OnTriggerExit");
            overlaps = now;
        }

        static void Touch(Collider a, Collider b, string message)
        {
            foreach (MonoBehaviour script in Scripts(a.gameObject).Where(s => s.awoken))
                Send(script, message, b);
            foreach (MonoBehaviour script in Scripts(b.gameObject).Where(s => s.awoken))
                Send(script, message, a);
        }

        internal static void Destroy(Object target, float delay) => destroys.Add((target, clock + delay));

        /// <summary>
        /// Unity sends OnDestroy to each script of a destroyed object, but this stub never sends
        /// OnDestroy.
        /// </summary>
        internal static void DestroyNow(Object target)
        {
            if (target is GameObject gameObject)
            {
                if (!gameObject.inScene)
                    return;
                foreach (GameObject g in Tree(gameObject))
                {
                    if (g.activeInHierarchy)
                        ActiveChanged(g, false);
                    foreach (MonoBehaviour script in Scripts(g))
                        StopCoroutines(script);
                    scene.Remove(g);
                    g.inScene = false;
                }
                gameObject.transform.SetParent(null);
            }
            else if (target is Component component)
            {
                if (component is MonoBehaviour script && script.enabled && script.awoken && script.gameObject.activeInHierarchy)
                    Send(script, "OnDisable");
                component.gameObject.components.Remove(component);
            }
        }

        internal static GameObject Clone(GameObject original, Action<GameObject> place)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, map);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            place?.Invoke(clone);
            List<GameObject> tree = Tree(clone);
            tree.ForEach(Enter);
            if (running)
                Wake(tree.Where(g => g.activeInHierarchy).ToList());
            return clone;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name, original.transform is RectTransform, false) { tag = original.tag, active = original.active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            CopyFields(original.transform, copy.transform, map, typeof(Component));
            copy.transform.SetParent(null, false);
            foreach (Component component in original.components.Where(c => !(c is Transform)))
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        /// <summary>
        /// This copies every instance field that isn't readonly, private ones included. Unity's
        /// Instantiate copies only serialized state, meaning public fields and [SerializeField]
        /// fields of serializable types.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map, Type stopAt = null)
        {
            if (from is Behaviour behaviour)
                ((Behaviour)to).enabled = behaviour.enabled;
            for (Type t = from.GetType(); t != (stopAt ?? typeof(MonoBehaviour)) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly)
                        continue;
                    object value = field.GetValue(from);
                    if (value is Array array)
                    {
                        array = (Array)array.Clone();
                        for (int i = 0; i < array.Length; i++)
                            if (array.GetValue(i) is Object item && map.TryGetValue(item, out Object mapped))
                                array.SetValue(mapped, i);
                        value = array;
                    }
                    else if (value is Material material)
                        value = new Material(material);
                    else if (value is Object reference && map.TryGetValue(reference, out Object counterpart))
                        value = counterpart;
                    field.SetValue(to, value);
                }
        }
    }
}
