// The engine loop of the stand-in (no engine is served here). The host (examples/Play, tests)
// calls Step once a frame; it sends the scripts' messages in the engine's order, runs coroutines,
// Invoke timers, delayed destruction and scene loads, and takes the device input the host sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static string pendingScene;

        /// <summary>
        /// Exceptions thrown by scripts; the engine logs them and goes on, tests may read them.
        /// </summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        /// <summary>
        /// Other parts of the stand-in clear their own state here (tweens, physics).
        /// </summary>
        internal static event Action resetting;

        /// <summary>
        /// One frame: Start, fixed steps with physics, Update, coroutines, Invoke, LateUpdate,
        /// end-of-frame coroutines, destruction, scene load.
        /// </summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.BeginFrame(deltaTime);
            RunStarts();
            while (Time.BeginFixedStep())
            {
                Send("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }
            Time.EndFixedSteps();
            RunStarts();
            Send("Update");
            ResumeCoroutines(IsReadyAfterUpdate);
            RunInvokes();
            Send("LateUpdate");
            ResumeCoroutines(c => c.waitingFor is WaitForEndOfFrame);
            ProcessDestroys();
            LoadPendingScene();
            Input.EndFrame();
        }

        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++)
            {
                Step(deltaTime);
            }
        }

        /// <summary>
        /// Empties the world between tests: every object goes without messages, time, input,
        /// prefs cache and the stand-in's own state start again.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            exceptions.Clear();
            pendingScene = null;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.ResetCache();
            resetting?.Invoke();
        }

        public static void SetKey(KeyCode key, bool down) => Input.SetKey(key, down);

        public static void SetAxis(string axisName, float value) => Input.axes[axisName] = value;

        public static void SetAcceleration(Vector3 acceleration) => Input.acceleration = acceleration;

        public static void SendApplicationPause(bool paused) => SendToAll("OnApplicationPause", paused);

        public static void SendApplicationQuit()
        {
            SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        //--------------------------------------------------
        // Messages
        //--------------------------------------------------

        /// <summary>
        /// The most derived declaration wins, private ones of base classes included.
        /// </summary>
        private static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[key] = method;
            }
            return method;
        }

        private static object Call(MonoBehaviour target, MethodInfo method, object argument)
        {
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                exceptions.Add(e.InnerException);
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static object Message(MonoBehaviour target, string name, object argument = null)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            return method == null ? null : Call(target, method, argument);
        }

        internal static object CallByName(MonoBehaviour target, string name)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null)
            {
                Debug.LogError("Trying to call method " + target.GetType().Name + "." + name + " that does not exist.");
                return null;
            }
            return Call(target, method, null);
        }

        private static void Send(string name)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Message(b, name);
                }
            }
        }

        private static void SendToAll(string name, object argument)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    Message(b, name, argument);
                }
            }
        }

        /// <summary>
        /// Physics messages go to every script of an active object, disabled ones included.
        /// </summary>
        internal static void SendMessage(GameObject go, string name, object argument)
        {
            if (go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
            {
                if (b.awoken)
                {
                    Message(b, name, argument);
                }
            }
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && b.awoken && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (Message(b, "Start") is IEnumerator routine)
                    {
                        StartCoroutine(b, routine);
                    }
                }
            }
        }

        //--------------------------------------------------
        // Lifecycle
        //--------------------------------------------------

        internal static void ComponentAdded(Component component)
        {
            if (component is MonoBehaviour b)
            {
                behaviours.Add(b);
                Wake(b);
            }
        }

        /// <summary>
        /// Awake once the object is active in the hierarchy, then OnEnable if enabled.
        /// </summary>
        private static void Wake(MonoBehaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Message(b, "Awake");
            }
            if (b.enabled && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableSent = true;
                Message(b, "OnEnable");
            }
        }

        private static void Sleep(MonoBehaviour b)
        {
            if (b.enableSent)
            {
                b.enableSent = false;
                Message(b, "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool active = go.activeInHierarchy;
            if (active == wasActive)
            {
                return;
            }
            foreach (GameObject child in ActiveSubtree(go))
            {
                foreach (MonoBehaviour b in child.GetComponents<MonoBehaviour>())
                {
                    if (active)
                    {
                        Wake(b);
                    }
                    else
                    {
                        Sleep(b);
                        StopCoroutines(b);
                    }
                }
            }
        }

        private static IEnumerable<GameObject> ActiveSubtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    foreach (GameObject inner in ActiveSubtree(child.gameObject))
                    {
                        yield return inner;
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour b && b.awoken && b.gameObject.activeInHierarchy)
            {
                if (b.enabled)
                {
                    Wake(b);
                }
                else
                {
                    Sleep(b);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj != null)
            {
                pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
            }
        }

        private static void ProcessDestroys()
        {
            foreach (var pending in pendingDestroys.ToArray())
            {
                if (Time.time >= pending.Value)
                {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component component)
            {
                DestroyComponent(component);
                component.owner.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyGameObject(child.gameObject);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour b)
            {
                Sleep(b);
                if (b.awoken)
                {
                    Message(b, "OnDestroy");
                }
                behaviours.Remove(b);
                StopCoroutines(b);
                CancelInvokes(b);
            }
            component.destroyed = true;
        }

        private static void LoadPendingScene()
        {
            if (pendingScene == null)
            {
                return;
            }
            string sceneName = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad)
                {
                    DestroyNow(go);
                }
            }
            SceneManager.Build(sceneName);
        }

        //--------------------------------------------------
        // Coroutines and Invoke
        //--------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner).ToArray())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        /// <summary>
        /// Runs the routine to its next wait; a yielded enumerator runs nested inside it.
        /// </summary>
        private static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0)
                {
                    c.done = true;
                    coroutines.Remove(c);
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    exceptions.Add(e);
                    Debug.LogException(e);
                    c.done = true;
                    coroutines.Remove(c);
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingFor = top.Current;
                c.waitFrame = Time.frameCount;
                return;
            }
        }

        private static bool IsReadyAfterUpdate(Coroutine c)
        {
            object waiting = c.waitingFor;
            if (waiting is WaitForEndOfFrame || c.waitFrame >= Time.frameCount)
            {
                return false;
            }
            // Any other yielded value resumes on the first frame after the yield here, whereas
            // Unity honours what its yield instruction names, such as elapsed time.
            return !(waiting is Coroutine other) || other.done;
        }

        private static void ResumeCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && ready(c))
                {
                    Advance(c);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + delay });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            invokes.RemoveAll(e => e.owner == owner);
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (invokes.Contains(entry) && Time.time >= entry.time)
                {
                    invokes.Remove(entry);
                    CallByName(entry.owner, entry.method);
                }
            }
        }
    }
}
