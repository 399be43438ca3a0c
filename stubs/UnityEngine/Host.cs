// Stand-in for the game engine (UnityEngine): the engine's frame loop, run headless. Beside the
// engine's own names, Host is the entry for the start program and the tests: reset the scene, keep an
// object as a prefab, step a frame, run for a span of game time, work the touch and the debug GUI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const int ScreenWidth = 1080;
        public const int ScreenHeight = 1920;
        const float frameTime = 1 / 60f;

        internal class Invocation
        {
            internal MonoBehaviour target;
            internal string method;
            internal double at;
            internal float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> doomed = new List<Object>();
        static HashSet<long> touching = new HashSet<long>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static bool loading, inFixedStep, touchDown;
        internal static double now, fixedTime;
        internal static float frameDelta;
        internal static int frame, fixedStep;
        internal static Vector3 touch;
        internal static string guiClick;

        /// <summary>
        /// Drops the scene, but for the objects kept through loads, and begins loading a new one:
        /// objects made until Load get no messages.
        /// </summary>
        public static void Reset(int seed)
        {
            foreach (GameObject g in objects.ToArray())
            {
                // Roots that aren't kept are dropped at once and their scripts get neither
                // OnDisable nor OnDestroy here, while a scene load in Unity sends both to the
                // objects it unloads.
                if (!g.root.keep) Remove(g);
            }
            Sweep();
            touching.Clear();
            // A reset clears the ignored layer pairs and sets Time.timeScale back to 1, unlike a
            // scene load in Unity, which leaves the layer collision settings and the time scale as
            // they were.
            Physics2D.ignored = new bool[32, 32];
            Time.timeScale = 1;
            // Fixed steps fall in the same frames after every reset.
            fixedTime = now;
            touchDown = false;
            guiClick = null;
            Random.rng = new System.Random(seed);
            loading = true;
        }

        /// <summary>
        /// Keeps the object out of the running scene, as an original to copy.
        /// </summary>
        public static void KeepAsPrefab(GameObject prefab) { prefab.prefab = true; }

        /// <summary>
        /// Ends loading: the scene's active scripts get Awake and OnEnable.
        /// </summary>
        public static void Load()
        {
            loading = false;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.awoken && b.gameObject.live && b.gameObject.activeInHierarchy) Wake(b);
            }
        }

        public static GameObject Find(string name)
        {
            return objects.Find(g => g.live && g.name == name);
        }

        public static void Press(Vector3 screenPoint)
        {
            touchDown = true;
            touch = screenPoint;
        }

        public static void Release() { touchDown = false; }

        /// <summary>
        /// The debug GUI button of this text reads as clicked in the next frame.
        /// </summary>
        public static void ClickGui(string text)
        {
            guiClick = text;
            Step();
        }

        public static void Run(float seconds)
        {
            double end = now + seconds;
            while (now < end - 1e-6) Step();
        }

        /// <summary>
        /// One frame: fixed steps with physics, Start, Update, invokes, coroutines, OnGUI, then the
        /// objects destroyed in it go.
        /// </summary>
        public static void Step()
        {
            frame++;
            frameDelta = frameTime * Time.timeScale;
            now += frameDelta;
            while (fixedTime + Time.fixedDeltaTime <= now + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                fixedStep++;
                inFixedStep = true;
                SendAll("FixedUpdate");
                Physics();
                RunCoroutines(true);
                inFixedStep = false;
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && IsLive(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            SendAll("Update");
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.at > now || !invokes.Contains(i) || !IsLive(i.target)) continue;
                if (i.rate < 0) invokes.Remove(i);
                else i.at += i.rate;
                Send(i.target, i.method);
            }
            RunCoroutines(false);
            SendAll("OnGUI");
            guiClick = null;
            Sweep();
        }

        static bool IsLive(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.gameObject.live && b.gameObject.activeInHierarchy;
        }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (IsLive(b) && b.started) Send(b, message);
            }
        }

        /// <summary>
        /// Finds a method by name on the script's class or a base class, private ones too.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + "/" + parameters;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters) found = m;
                }
            }
            methods[key] = found;
            return found;
        }

        /// <summary>
        /// A script's exception is written out and the frame goes on, as in the engine.
        /// </summary>
        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void Added(MonoBehaviour b)
        {
            behaviours.Add(b);
            if (!loading && b.gameObject.live && b.gameObject.activeInHierarchy) Wake(b);
        }

        internal static void ActivityChanged(GameObject g, bool nowActive)
        {
            if (loading || !g.live) return;
            foreach (Component c in g.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null) continue;
                if (nowActive)
                {
                    Wake(b);
                }
                else
                {
                    Disable(b);
                }
            }
        }

        static void StopAll(MonoBehaviour b)
        {
            foreach (Coroutine c in b.coroutines) c.done = true;
        }

        /// <summary>
        /// Leaving the scene or going inactive stops the script's coroutines.
        /// </summary>
        static void Disable(MonoBehaviour b)
        {
            StopAll(b);
            if (b.awoken) Send(b, "OnDisable");
        }

        /// <summary>
        /// Copies the object with its children and scripts. Serialized fields are copied, and
        /// references into the copied hierarchy point at the copies.
        /// </summary>
        internal static Object Instantiate(Object original, Vector3? position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = Copy(source, null, map);
            loading = wasLoading;
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> p in map)
            {
                if (p.Key is Component && !(p.Key is Transform)) CopyFields((Component)p.Key, (Component)p.Value, map);
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            if (!loading)
            {
                foreach (GameObject g in copy.Subtree())
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour && g.activeInHierarchy) Wake((MonoBehaviour)c);
                    }
                }
            }
            return map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            g.transform.SetParent(parent);
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            map[source] = g;
            map[source.transform] = g.transform;
            for (int i = 1; i < source.components.Count; i++)
            {
                map[source.components[i]] = g.AddComponent(source.components[i].GetType());
            }
            foreach (Transform child in source.transform.children) Copy(child.gameObject, g.transform, map);
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (!serialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    object value = f.GetValue(from);
                    Object[] array = value as Object[];
                    if (array != null)
                    {
                        Array copied = (Array)array.Clone();
                        for (int i = 0; i < array.Length; i++) copied.SetValue(Remap(array[i], map), i);
                        value = copied;
                    }
                    // A field's value is set as it stands, so a serialized List or other class
                    // object ends up shared by the original and the copy, and only a single Object
                    // or an Object[] is remapped; Unity's Instantiate gives the copy its own
                    // serialized lists and objects, remaps references inside lists too, and skips
                    // public fields marked NonSerialized.
                    f.SetValue(to, value is Object ? Remap((Object)value, map) : value);
                }
            }
        }

        static Object Remap(Object o, Dictionary<Object, Object> map)
        {
            Object copy;
            return (object)o != null && map.TryGetValue(o, out copy) ? copy : o;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine() { routine = routine, methodName = methodName };
            if (!owner.gameObject.live || !owner.gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because " + owner.gameObject.name + " is inactive");
                co.done = true;
                return co;
            }
            owner.coroutines.Add(co);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                more = false;
            }
            if (co.done) return;
            if (!more)
            {
                co.done = true;
                // A coroutine that waits on this one goes on at once.
                foreach (Coroutine waiting in coroutines.ToArray())
                {
                    if (!waiting.done && waiting.routine.Current == co) Resume(waiting);
                }
                return;
            }
            co.readyFrame = frame + 1;
            co.readyFixedStep = fixedStep + 1;
            WaitForSeconds wait = co.routine.Current as WaitForSeconds;
            if (wait != null) co.resumeAt = (inFixedStep ? fixedTime : now) + wait.seconds;
        }

        static void RunCoroutines(bool fixedPhase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                object wait = co.routine.Current;
                bool ready;
                if (wait is WaitForFixedUpdate) ready = fixedPhase && fixedStep >= co.readyFixedStep;
                else if (fixedPhase) ready = false;
                else if (wait is WaitForSeconds) ready = frame >= co.readyFrame && now >= co.resumeAt - 1e-6;
                else if (wait is Coroutine) ready = ((Coroutine)wait).done && frame >= co.readyFrame;
                else ready = frame >= co.readyFrame;
                if (ready) Resume(co);
            }
        }

        /// <summary>
        /// Triggers between boxes that begin to overlap, on layers that the scene lets meet.
        /// </summary>
        static void Physics()
        {
            // Only the first Collider2D of each object is tested, by its bounds box, and any two
            // that begin to overlap both get OnTriggerEnter2D; unlike Unity, neither needs a
            // Rigidbody2D or the trigger flag, an object's further colliders are never tested, and
            // OnTriggerStay2D and OnTriggerExit2D are never sent.
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (GameObject g in objects)
            {
                Collider2D c = g.GetComponent<Collider2D>();
                if (c != null && g.live && g.activeInHierarchy) colliders.Add(c);
            }
            Bounds[] bounds = colliders.ConvertAll(c => c.bounds).ToArray();
            HashSet<long> overlapping = new HashSet<long>();
            List<Collider2D[]> entered = new List<Collider2D[]>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (Physics2D.ignored[a.gameObject.layer, b.gameObject.layer] || !bounds[i].Intersects(bounds[j])) continue;
                    long key = Math.Min(a.id, b.id) * (1L << 32) + Math.Max(a.id, b.id);
                    overlapping.Add(key);
                    if (!touching.Contains(key)) entered.Add(new Collider2D[] { a, b });
                }
            }
            touching = overlapping;
            foreach (Collider2D[] pair in entered)
            {
                Trigger(pair[0], pair[1]);
                Trigger(pair[1], pair[0]);
            }
        }

        static void Trigger(Collider2D self, Collider2D other)
        {
            foreach (Component c in self.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour && IsLive((MonoBehaviour)c)) Send((MonoBehaviour)c, "OnTriggerEnter2D", other);
            }
        }

        static void Remove(GameObject g)
        {
            foreach (GameObject x in g.Subtree())
            {
                x.destroyed = true;
                foreach (Component c in x.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour) StopAll((MonoBehaviour)c);
                }
                objects.Remove(x);
            }
        }

        /// <summary>
        /// Destroyed objects go at the end of the frame; their active scripts get OnDisable first.
        /// </summary>
        static void Sweep()
        {
            foreach (Object o in doomed.ToArray())
            {
                GameObject g = o as GameObject;
                // Destroying a component or script does nothing in this stub, while Unity removes
                // that component at the end of the frame.
                if ((object)g == null || g.destroyed) continue;
                foreach (GameObject x in g.Subtree())
                {
                    if (!x.activeInHierarchy || !x.live) continue;
                    foreach (Component c in x.components.ToArray())
                    {
                        // Scripts of a destroyed object get OnDisable here but never OnDestroy,
                        // which Unity also sends to each destroyed script that was active.
                        if (c is MonoBehaviour) Disable((MonoBehaviour)c);
                    }
                }
                g.transform.SetParent(null);
                Remove(g);
            }
            doomed.Clear();
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in behaviours) b.coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(i => i.target.destroyed);
        }
    }
}
