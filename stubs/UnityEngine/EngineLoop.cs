// Engine-only API (not in Unity): the frame loop that Unity runs, for the host program and the tests.
//   EngineLoop.RunRuntimeInitializers(assemblies)  calls every [RuntimeInitializeOnLoadMethod] static method.
//   EngineLoop.RegisterScene(name, build)          registers a scene; build() creates its objects. While it
//                                                  runs, Awake is held back and sent once it returns,
//                                                  as a loaded scene wakes up after all its objects exist.
//   EngineLoop.LoadSceneNow(name)                  loads it at once, as SceneManager.LoadScene does at the start
//                                                  of the next frame: destroys every live object not marked
//                                                  DontDestroyOnLoad, makes it the active scene, builds it.
//                                                  An unknown name logs an error, as in Unity.
//   EngineLoop.Step(deltaTime)                     one frame: pending scene load, Start, FixedUpdate steps with
//                                                  2D triggers, Update, Invoke timers, coroutines, LateUpdate,
//                                                  end-of-frame destroys.
//   EngineLoop.ApplicationFocus(bool)              sends OnApplicationFocus to the live MonoBehaviours.
//   EngineLoop.RootObjects                         the live root GameObjects, in creation order.
//   EngineLoop.Exceptions                          exceptions thrown by messages, coroutines and invokes (Unity
//                                                  logs them and carries on; so does this, on stderr).
//   EngineLoop.Reset()                             destroys everything and clears scenes, timers, Time and the
//                                                  caches; Resources root and PlayerPrefs folder are re-read from
//                                                  UNITY_RESOURCES_DIR / UNITY_PLAYERPREFS_DIR afterwards.
// Animator.stateName (the state last played) is engine-only too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal sealed class InvokeTimer
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        internal static readonly List<GameObject> liveObjects = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        private static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        private static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> sMethods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        private static string sPendingScene;
        private static bool sLoadingScene;
        private static float sFixedTime;
        internal static Scene activeScene;

        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static IEnumerable<GameObject> RootObjects
        {
            get { return liveObjects.Where(go => go.transform.parent == null).ToList(); }
        }

        public static void RunRuntimeInitializers(params Assembly[] assemblies)
        {
            foreach (Type type in assemblies.SelectMany(a => a.GetTypes()))
            {
                foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                    {
                        m.Invoke(null, null);
                    }
                }
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            sScenes[name] = build;
        }

        internal static void RequestScene(string name)
        {
            if (!sScenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            sPendingScene = name;
        }

        public static void LoadSceneNow(string name)
        {
            sPendingScene = null;
            if (!sScenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject root in RootObjects)
            {
                if (!root.dontDestroyOnLoad)
                {
                    DestroyNow(root);
                }
            }
            activeScene = new Scene(name);
            sLoadingScene = true;
            try
            {
                build();
            }
            finally
            {
                sLoadingScene = false;
            }
            foreach (GameObject go in liveObjects.ToList())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.awoken && go.activeInHierarchy)
                    {
                        Awaken(mb);
                    }
                }
            }
        }

        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            if (sPendingScene != null)
            {
                LoadSceneNow(sPendingScene);
            }
            float frameDelta = deltaTime * Time.timeScale;
            Time.deltaTime = Time.fixedDeltaTime;
            // No cap on fixed steps per frame here: one large deltaTime runs as many FixedUpdate
            // steps as fit, where Unity limits them by Time.maximumDeltaTime.
            while (Time.timeScale > 0f && sFixedTime + Time.fixedDeltaTime <= Time.time + frameDelta + 1e-5f)
            {
                sFixedTime += Time.fixedDeltaTime;
                ForEachBehaviour(mb => Send(mb, "FixedUpdate"));
                Physics2D.Simulate();
            }
            Time.time += frameDelta;
            Time.deltaTime = frameDelta;
            ForEachBehaviour(mb => Send(mb, "Update"));
            foreach (InvokeTimer timer in invokes.ToArray())
            {
                if (timer.time <= Time.time && invokes.Remove(timer) && !timer.target.destroyed)
                {
                    Send(timer.target, timer.method);
                }
            }
            foreach (Coroutine co in sCoroutines.ToArray())
            {
                if (co.lastFrame != Time.frameCount)
                {
                    Advance(co);
                }
            }
            sCoroutines.RemoveAll(co => co.done);
            ForEachBehaviour(mb => Send(mb, "LateUpdate"), false);
            for (int guard = 0; guard < 100; guard++)
            {
                var due = destroyQueue.Where(d => d.Value <= Time.time).ToList();
                if (due.Count == 0)
                {
                    break;
                }
                destroyQueue.RemoveAll(due.Contains);
                due.ForEach(d => DestroyNow(d.Key));
            }
        }

        public static void ApplicationFocus(bool focus)
        {
            foreach (GameObject go in liveObjects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && go.activeInHierarchy)
                    {
                        Send(mb, "OnApplicationFocus", focus);
                    }
                }
            }
        }

        public static void Reset()
        {
            foreach (GameObject root in RootObjects)
            {
                DestroyNow(root);
            }
            liveObjects.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            sCoroutines.Clear();
            sScenes.Clear();
            sPendingScene = null;
            sFixedTime = 0f;
            activeScene = default(Scene);
            Time.Reset();
            Debug.unityLogger.logEnabled = true;
            Exceptions.Clear();
            Physics2D.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
        }

        // Start runs before a behaviour's first FixedUpdate or Update.
        private static void ForEachBehaviour(Action<MonoBehaviour> message, bool start = true)
        {
            for (int pass = start ? 0 : 1; pass < 2; pass++)
            {
                foreach (GameObject go in liveObjects.ToArray())
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken && mb.enabledField && !mb.destroyed && go.activeInHierarchy)
                        {
                            if (pass == 0 && !mb.started)
                            {
                                mb.started = true;
                                Send(mb, "Start");
                            }
                            else if (pass == 1 && mb.started)
                            {
                                message(mb);
                            }
                        }
                    }
                }
            }
        }

        internal static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            var key = new KeyValuePair<Type, string>(mb.GetType(), name + "/" + args.Length);
            if (!sMethods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = mb.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                sMethods[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                // Any message whose method returns an IEnumerator starts a coroutine here, Awake
                // and Update included, while Unity does this only for messages that may be
                // coroutines, such as Start.
                if (method.Invoke(mb, args) is IEnumerator routine)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        private static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Advance(co);
            if (!co.done)
            {
                sCoroutines.Add(co);
            }
            return co;
        }

        private static void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
            {
                co.done = true;
                return;
            }
            while (co.stack.Count > 0)
            {
                if ((co.waitFor != null && !co.waitFor.done) || Time.time < co.resumeTime)
                {
                    return;
                }
                co.waitFor = null;
                IEnumerator top = co.stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        co.stack.Pop();
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Report(e);
                    break;
                }
                object current = top.Current;
                if (current is WaitForSeconds wait)
                {
                    co.resumeTime = Time.time + wait.seconds;
                    return;
                }
                if (current is Coroutine other)
                {
                    co.waitFor = other;
                    continue;
                }
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                return;
            }
            co.done = true;
            // Whoever waits on this coroutine resumes in the same frame.
            foreach (Coroutine waiting in sCoroutines.Where(w => w.waitFor == co && !w.done).ToList())
            {
                Advance(waiting);
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in sCoroutines)
            {
                if (co.owner == (object)mb)
                {
                    co.done = true;
                }
            }
        }

        private static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++)
            {
                list.AddRange(list[i].transform.children.Select(t => t.gameObject));
            }
            return list;
        }

        // Awake (once) for the active objects of a new or newly active hierarchy.
        internal static void Activate(GameObject root)
        {
            foreach (GameObject go in Subtree(root))
            {
                if (go.activeInHierarchy && !go.destroyed)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        Awaken(c);
                    }
                }
            }
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || sLoadingScene)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
        }

        /// <summary>
        /// Only stops coroutines. No OnDisable is sent here, and no OnEnable is sent anywhere in
        /// this loop, unlike Unity, which sends them as a behaviour's object becomes inactive or
        /// active.
        /// </summary>
        private static void Disable(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
            }
        }

        // Runs a change to activeSelf or the parent, then sends the messages for what it switched on or off.
        internal static void ChangeActive(GameObject go, Action change)
        {
            if (!go.live || sLoadingScene)
            {
                change();
                return;
            }
            List<GameObject> subtree = Subtree(go);
            bool[] was = subtree.Select(g => g.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < subtree.Count; i++)
            {
                GameObject g = subtree[i];
                if (g.destroyed || g.activeInHierarchy == was[i])
                {
                    continue;
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (was[i])
                    {
                        Disable(c);
                    }
                    else
                    {
                        Awaken(c);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            if (obj is Component component)
            {
                if (component.gameObject.activeInHierarchy)
                {
                    Disable(component);
                }
                if (component is MonoBehaviour mb && mb.awoken)
                {
                    Send(mb, "OnDestroy");
                }
                Forget(component);
                component.gameObject.components.Remove(component);
                return;
            }
            if (!(obj is GameObject root))
            {
                obj.destroyed = true;
                return;
            }
            List<GameObject> subtree = Subtree(root);
            foreach (GameObject go in subtree.Where(g => g.activeInHierarchy))
            {
                go.components.ForEach(Disable);
            }
            foreach (GameObject go in subtree)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken)
                    {
                        Send(mb, "OnDestroy");
                    }
                }
            }
            root.transform.parent?.children.Remove(root.transform);
            foreach (GameObject go in subtree)
            {
                go.components.ForEach(Forget);
                go.destroyed = true;
                liveObjects.Remove(go);
            }
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            invokes.RemoveAll(i => i.target == (object)c);
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
            }
        }
    }
}
