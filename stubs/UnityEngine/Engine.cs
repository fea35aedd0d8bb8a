// Stands in for Unity's player loop: the frame, the lifecycle messages, coroutines, deferred
// Destroy, Instantiate's copying and scene loading. The start (example/) drives it through Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        private static int building;
        internal static int frame;
        internal static double time;

        /// <summary>
        /// Runs build with Awake and OnEnable held back until everything it makes exists, as a
        /// scene's inspector values are set before Awake.
        /// </summary>
        public static void Build(Action build)
        {
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    Wake(go);
                }
            }
        }

        /// <summary>
        /// One frame: input edges, Start, FixedUpdate, physics, Update, coroutines, animators, due
        /// destroys, then a requested scene load.
        /// </summary>
        public static void Step()
        {
            frame++;
            time += frameTime;
            Input.Step();
            foreach (MonoBehaviour b in LiveBehaviours())
            {
                if (!b.started && b.live && !Doomed(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame in this stub, unlike Unity, which runs it
            // zero or more times per frame to keep its own fixed timestep.
            SendAll("FixedUpdate");
            Physics.Step();
            SendAll("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.frame < frame && time >= c.resumeAt - 1e-6 && !Advance(c))
                {
                    coroutines.Remove(c);
                }
            }
            Animator.StepAll();
            foreach (KeyValuePair<Object, double> d in destroys.ToArray())
            {
                if (time >= d.Value - 1e-6)
                {
                    destroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            SceneManager.LoadPending();
        }

        /// <summary>
        /// Runs the frames that make up the given seconds of game time, or until the game quits.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / frameTime) && !Application.quitRequested; i++)
            {
                Step();
            }
        }

        /// <summary>
        /// Drops every object, coroutine, input and scene handler, so that a new game starts clean.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            frame = 0;
            time = 0;
            Input.Reset();
            Application.quitRequested = false;
            SceneManager.Reset();
            Physics.Reset();
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour b && b.live)
                    {
                        found.Add(b);
                    }
                }
            }
            return found;
        }

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour b in LiveBehaviours())
            {
                if (b.started && b.live && !Doomed(b))
                {
                    Send(b, message);
                }
            }
        }

        internal static bool Doomed(Component c)
        {
            if (c.destroyed || c.doomed)
            {
                return true;
            }
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                if (t.gameObject.doomed || t.gameObject.destroyed)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends a message by name to one behaviour, printing what it throws as Unity's console does.
        /// </summary>
        internal static void Send(MonoBehaviour b, string message, object arg = null)
        {
            MethodInfo m = b.FindMessage(message);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        /// <summary>
        /// Sends a message to every behaviour on an object that is not marked for destruction:
        /// enabled or not, as Unity does for physics and animation events, or live ones only.
        /// </summary>
        internal static void SendToObject(GameObject go, string message, object arg = null, bool liveOnly = false)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && (liveOnly ? b.live : b.awoken) && !Doomed(b))
                {
                    Send(b, message, arg);
                }
            }
        }

        /// <summary>
        /// Brings the lifecycle of an object and its children up to date: Awake when first active,
        /// then OnEnable or OnDisable as each behaviour goes live or stops being live.
        /// </summary>
        internal static void Wake(GameObject go)
        {
            if (building > 0 || go.destroyed)
            {
                return;
            }
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    if (active && !b.awoken && !Doomed(b))
                    {
                        b.awoken = true;
                        Send(b, "Awake");
                    }
                    bool live = active && b.enabled && b.awoken && !Doomed(b);
                    if (live != b.live)
                    {
                        b.live = live;
                        Send(b, live ? "OnEnable" : "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        /// <summary>
        /// Runs a coroutine up to its next yield; false once it has ended or thrown.
        /// </summary>
        internal static bool Advance(Coroutine c)
        {
            if (Object.IsNull(c.owner) || Doomed(c.owner) || !c.owner.gameObject.activeInHierarchy)
            {
                return false;
            }
            try
            {
                if (!c.routine.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
            c.frame = frame;
            c.resumeAt = c.routine.Current is WaitForSeconds w ? time + w.seconds : 0;
            return true;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (t <= 0)
            {
                obj.doomed = true;
            }
            destroys.Add(new KeyValuePair<Object, double>(obj, time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                // Detached once destroyed, so the detaching wakes nothing.
                DestroyTree(go);
                go.transform.SetParent(null, false);
            }
            else if (obj is Component c && !(c is Transform))
            {
                Retire(c);
                c.gameObject.components.Remove(c);
            }
        }

        // Sends OnDisable to a live behaviour, then marks the component destroyed.
        private static void Retire(Component c)
        {
            if (c is MonoBehaviour b && b.live)
            {
                b.live = false;
                Send(b, "OnDisable");
            }
            // No OnDestroy message is sent here, unlike Unity, which calls OnDestroy on the
            // behaviours of a destroyed object that had been active.
            c.destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components)
            {
                Retire(c);
            }
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                DestroyTree(child.gameObject);
            }
        }

        /// <summary>
        /// Destroys every root object that DontDestroyOnLoad did not keep.
        /// </summary>
        internal static void ClearScene()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keptOnLoad && !go.destroyed)
                {
                    DestroyNow(go);
                }
            }
        }

        // Gives null public lists an empty list and null public strings "", as Unity's serializer does.
        internal static void SerializerDefaults(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) == null)
                {
                    if (f.FieldType == typeof(string))
                    {
                        f.SetValue(c, "");
                    }
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
                    }
                }
            }
        }

        /// <summary>
        /// Copies a GameObject with its children and components (for a component, its GameObject,
        /// returning the copy's matching component); references into the original point at the copy.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy;
            building++;
            try
            {
                copy = CopyTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopyFields(from, (Component)pair.Value, map);
                    }
                }
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, false);
                if (placed)
                {
                    copy.transform.SetPositionAndRotation(position, rotation);
                }
            }
            finally
            {
                building--;
            }
            Wake(copy);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                    made.gameObject = copy;
                    copy.components.Add(made);
                    map[c] = made;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        // The game's own components copy their public fields, as Unity serializes them; the
        // stand-in's own components copy all their fields but those marked NonSerialized.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A private field of a game type is skipped even when it carries
                    // SerializeField, unlike Unity's Instantiate, which copies such fields.
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || (!engineType && !f.IsPublic) || typeof(IDictionary).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    object value = f.GetValue(from);
                    if (value is Object o)
                    {
                        value = map.TryGetValue(o, out Object mapped) ? mapped : o;
                    }
                    else if (value is IList list && f.FieldType.IsGenericType)
                    {
                        IList copy = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (object item in list)
                        {
                            copy.Add(item is Object io && map.TryGetValue(io, out Object mappedItem) ? mappedItem : item);
                        }
                        value = copy;
                    }
                    f.SetValue(to, value);
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Time.deltaTime always gives this fixed step here, unlike Unity, where it follows the
        /// real length of each frame.
        /// </summary>
        public static float deltaTime { get { return Engine.frameTime; } }
        public static float time { get { return (float)Engine.time; } }
    }

    public static class Input
    {
        private static readonly Dictionary<string, bool> held = new Dictionary<string, bool>();
        private static readonly HashSet<string> down = new HashSet<string>();
        private static readonly HashSet<string> heldLastFrame = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>
        /// Host side: holds or releases a button from the next frame on.
        /// </summary>
        public static void SetButton(string buttonName, bool isHeld)
        {
            held[buttonName] = isHeld;
        }

        /// <summary>
        /// Host side: sets the value GetAxisRaw gives for an axis.
        /// </summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return down.Contains(buttonName);
        }

        public static bool GetButton(string buttonName)
        {
            // A button name that was never set gives false in this stub, unlike Unity, which
            // throws for a button not set up in its input settings.
            return held.TryGetValue(buttonName, out bool isHeld) && isHeld;
        }

        public static float GetAxisRaw(string axisName)
        {
            // An axis name that was never set gives 0 in this stub, unlike Unity, which throws for
            // an axis not set up in its input settings.
            return axes.TryGetValue(axisName, out float value) ? value : 0;
        }

        internal static void Step()
        {
            down.Clear();
            foreach (KeyValuePair<string, bool> b in held)
            {
                if (b.Value && !heldLastFrame.Contains(b.Key))
                {
                    down.Add(b.Key);
                }
            }
            heldLastFrame.Clear();
            foreach (KeyValuePair<string, bool> b in held)
            {
                if (b.Value)
                {
                    heldLastFrame.Add(b.Key);
                }
            }
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            heldLastFrame.Clear();
            axes.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        // Host side: set by Quit; the start's loop ends when it sees it.
        public static bool quitRequested;

        /// <summary>
        /// This only raises the flag and play goes on until the host's loop checks it, unlike
        /// Unity, where Quit ends the player.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public static class Random
    {
        /// <summary>
        /// The generator starts from seed 0, so every run repeats the same numbers unless InitState
        /// is called, unlike Unity, whose starting seed differs from run to run.
        /// </summary>
        private static System.Random generator = new System.Random(0);

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            // When maxExclusive is below minInclusive this stub gives minInclusive, unlike Unity,
            // which swaps the two bounds.
            return maxExclusive <= minInclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + value * (maxInclusive - minInclusive);
        }

        public static float value
        {
            get { return (float)(generator.Next(0, (1 << 24) + 1) / (double)(1 << 24)); }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = generator.NextDouble() * 2 * Math.PI;
                double radius = Math.Sqrt(generator.NextDouble());
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static Scene activeScene;
        private static string pending;

        /// <summary>
        /// Host side: the start's builder for a scene, standing in for the scene file.
        /// </summary>
        public static void AddScene(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        public static Scene GetSceneByName(string sceneName)
        {
            // Any name gives a Scene carrying that name, loaded or not, unlike Unity, which gives
            // an invalid Scene when no loaded scene has that name.
            return new Scene { name = sceneName };
        }

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            string sceneName = pending;
            pending = null;
            Engine.ClearScene();
            activeScene = new Scene { name = sceneName };
            Engine.Build(builders[sceneName]);
            try
            {
                sceneLoaded?.Invoke(activeScene, LoadSceneMode.Single);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            activeScene = new Scene();
            pending = null;
        }
    }
}
