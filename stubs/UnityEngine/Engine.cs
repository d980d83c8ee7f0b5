// Stand-in for the engine's (Unity 4) player loop. The host (or a test) calls Engine.Reset once and
// Engine.Frame for each frame. A frame runs FixedUpdate (as often as Time.timeScale asks), Update,
// the coroutines, and then the destroy queue. Messages reach private methods, as in Unity, and an
// exception in one of them is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// Drives a scene held in static lists: root objects, and the behaviours that have woken, which
    /// messages and coroutines walk. A component reported through OnComponentAdded wakes at once
    /// when its object is active and not an asset. Frame advances the clocks and pays out fixed
    /// steps from an accumulator of scaled frame time. It then sends Update by reflection, sending
    /// Start first to any behaviour not yet started, and resumes coroutines. Last, it flushes
    /// queued destroys, runs the later calls that are due and flushes again. Message lookups are
    /// cached by type, name and arity. Reset empties the lists and clocks for a new run.
    /// </summary>
    public static class Engine {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static float fixedTimeAccumulator;

        static readonly List<KeyValuePair<int, Action>> laterCalls = new List<KeyValuePair<int, Action>>();

        /// <summary>Runs an action at the end of the next frame, after its destroy queue: the
        /// stand-ins' callbacks that come "on a later frame".</summary>
        internal static void CallLater(Action action) {
            laterCalls.Add(new KeyValuePair<int, Action>(Time.frameCount + 1, action));
        }

        /// <summary>Clears the scene and the clocks; the next objects start a new run.</summary>
        public static void Reset() {
            // The old scene's objects are gone (as when a scene unloads), so stale references equal null.
            foreach (GameObject root in roots.ToArray()) {
                MarkDestroyed(root);
            }
            roots.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            laterCalls.Clear();
            fixedTimeAccumulator = 0;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            Application.Reset();
            Debug.Reset();
            Camera.Reset();
        }

        internal static void AddRoot(GameObject go) {
            if (!roots.Contains(go)) {
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go) {
            roots.Remove(go);
        }

        /// <summary>The root objects of the scene, in the order they were made.</summary>
        public static GameObject[] Roots {
            get { return roots.ToArray(); }
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame() {
            Time.BeginFrame();
            Input.BeginFrame();
            fixedTimeAccumulator += Time.frameDuration * Time.timeScale;
            while (fixedTimeAccumulator >= Time.fixedDeltaTime - 1e-6f) {
                fixedTimeAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                RunMessage("FixedUpdate");
            }
            // No LateUpdate is ever sent here, unlike Unity, which sends it to enabled behaviours
            // after Update every frame.
            RunMessage("Update");
            RunCoroutines();
            FlushDestroyQueue();
            foreach (KeyValuePair<int, Action> call in laterCalls.ToArray()) {
                if (call.Key <= Time.frameCount) {
                    laterCalls.Remove(call);
                    call.Value();
                }
            }
            FlushDestroyQueue();
            Input.EndFrame();
        }

        /// <summary>Runs n frames, or fewer when the application quits.</summary>
        public static void Frames(int n) {
            for (int i = 0; i < n && !Application.hasQuit; i++) {
                Frame();
            }
        }

        /// <summary>Sends OnApplicationPause to every behaviour, as the device does when the app goes to the background.</summary>
        public static void ApplicationPause() {
            // The message goes out with no argument, so a one-parameter OnApplicationPause(bool)
            // is reached through FindMethod's fallback and reflection hands it false, whereas
            // Unity passes true when the app goes to the background.
            RunMessage("OnApplicationPause");
        }

        static void RunMessage(string message) {
            foreach (MonoBehaviour mb in behaviours.ToArray()) {
                if (!IsLive(mb) || !mb.enabled) {
                    continue;
                }
                if (!mb.started) {
                    mb.started = true;
                    InvokeMessage(mb, "Start", null);
                    if (!IsLive(mb) || !mb.enabled) {
                        continue;
                    }
                }
                InvokeMessage(mb, message, null);
            }
        }

        static bool IsLive(MonoBehaviour mb) {
            return !mb.destroyed && mb.owner != null && !mb.owner.destroyed && mb.owner.activeInHierarchy;
        }

        // ---- Activation, Awake and registration ----

        internal static void OnComponentAdded(Component c) {
            if (!c.owner.isAsset && c.owner.activeInHierarchy) {
                Awaken(c);
            }
        }

        internal static void OnActivityChanged(GameObject go, bool wasActive) {
            if (go.isAsset) {
                return;
            }
            bool isActive = go.activeInHierarchy;
            if (isActive && !wasActive) {
                AwakenTree(go);
            } else if (!isActive && wasActive) {
                StopTreeCoroutines(go);
            }
        }

        /// <summary>Wakes every component of an active tree that has not woken yet.</summary>
        internal static void AwakenTree(GameObject go) {
            if (!go.activeInHierarchy) {
                return;
            }
            foreach (Component c in go.components.ToArray()) {
                Awaken(c);
            }
            foreach (Transform child in go.transformComponent.children.ToArray()) {
                AwakenTree(child.owner);
            }
        }

        static void Awaken(Component c) {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) {
                if (!c.destroyed) {
                    c.OnEngineAwake();
                }
                return;
            }
            if (mb.awoken || mb.destroyed) {
                return;
            }
            mb.awoken = true;
            behaviours.Add(mb);
            mb.OnEngineAwake();
            // Awake is the only message sent on waking, and deactivation brings no OnDisable.
            // Unity sends OnEnable right after Awake, and OnDisable on deactivation.
            InvokeMessage(mb, "Awake", null);
        }

        static void StopTreeCoroutines(GameObject go) {
            foreach (Component c in go.components) {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) {
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transformComponent.children) {
                StopTreeCoroutines(child.owner);
            }
        }

        // ---- Destroy ----

        internal static void Destroy(Object obj) {
            if (ReferenceEquals(obj, null) || obj.destroyed) {
                return;
            }
            if (!destroyQueue.Contains(obj)) {
                destroyQueue.Add(obj);
            }
        }

        static void FlushDestroyQueue() {
            while (destroyQueue.Count > 0) {
                Object[] queued = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in queued) {
                    DestroyNow(obj);
                }
            }
        }

        /// <summary>
        /// No OnDisable or OnDestroy reaches a behaviour destroyed here or cleared by Reset, unlike
        /// Unity, which sends both.
        /// </summary>
        internal static void DestroyNow(Object obj) {
            if (ReferenceEquals(obj, null) || obj.destroyed) {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null) {
                Transform parent = go.transformComponent.parentTransform;
                if (parent != null) {
                    parent.children.Remove(go.transformComponent);
                } else {
                    roots.Remove(go);
                }
                MarkDestroyed(go);
                return;
            }
            Component c = obj as Component;
            if (c is Transform) {
                DestroyNow(c.owner);
                return;
            }
            if (c != null) {
                c.destroyed = true;
                c.owner.components.Remove(c);
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) {
                    mb.StopAllCoroutines();
                    behaviours.Remove(mb);
                }
                return;
            }
            obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go) {
            go.destroyed = true;
            foreach (Component c in go.components) {
                c.destroyed = true;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) {
                    mb.StopAllCoroutines();
                    behaviours.Remove(mb);
                }
            }
            foreach (Transform child in go.transformComponent.children) {
                MarkDestroyed(child.owner);
            }
        }

        // ---- Find ----

        internal static GameObject Find(string name) {
            if (name.Contains("/")) {
                // "A/B" starts at any object named A (at the root only with a leading "/").
                bool anchored = name.StartsWith("/");
                string path = anchored ? name.Substring(1) : name;
                int slash = path.IndexOf('/');
                string first = path.Substring(0, slash);
                string rest = path.Substring(slash + 1);
                foreach (GameObject root in roots) {
                    GameObject found = FindPath(root, first, rest, anchored);
                    if (found != null) {
                        return found;
                    }
                }
                return null;
            }
            foreach (GameObject root in roots) {
                GameObject found = FindIn(root, name);
                if (found != null) {
                    return found;
                }
            }
            return null;
        }

        static GameObject FindPath(GameObject go, string first, string rest, bool anchored) {
            if (go.destroyed || !go.activeFlag) {
                return null;
            }
            if (go.name == first) {
                GameObject found = FindActiveBelow(go, rest.Split('/'), 0);
                if (found != null) {
                    return found;
                }
            }
            if (anchored) {
                return null;
            }
            foreach (Transform child in go.transformComponent.children) {
                GameObject found = FindPath(child.owner, first, rest, false);
                if (found != null) {
                    return found;
                }
            }
            return null;
        }

        // The first active object down the path of names, among same-named siblings too.
        static GameObject FindActiveBelow(GameObject go, string[] parts, int index) {
            if (index == parts.Length) {
                return go;
            }
            foreach (Transform child in go.transformComponent.children) {
                if (child.owner.name == parts[index] && child.owner.activeFlag && !child.owner.destroyed) {
                    GameObject found = FindActiveBelow(child.owner, parts, index + 1);
                    if (found != null) {
                        return found;
                    }
                }
            }
            return null;
        }

        static GameObject FindIn(GameObject go, string name) {
            if (go.destroyed || !go.activeFlag) {
                return null;
            }
            if (go.name == name) {
                return go;
            }
            foreach (Transform child in go.transformComponent.children) {
                GameObject found = FindIn(child.owner, name);
                if (found != null) {
                    return found;
                }
            }
            return null;
        }

        // ---- Messages and reflection ----

        internal static MethodInfo FindMethod(Type type, string name, object argument) {
            string key = type.FullName + "." + name + (argument == null ? "" : "/1");
            MethodInfo method;
            if (methodCache.TryGetValue(key, out method)) {
                return method;
            }
            int wanted = argument == null ? 0 : 1;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType) {
                MethodInfo fallback = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    int count = m.Name == name ? m.GetParameters().Length : -1;
                    if (count == wanted) {
                        method = m;
                        break;
                    }
                    if (count == 0 || count == 1) {
                        fallback = m;
                    }
                }
                if (method == null) {
                    method = fallback;
                }
            }
            methodCache[key] = method;
            return method;
        }

        internal static object Call(MonoBehaviour target, MethodInfo method, object argument) {
            object[] args = method.GetParameters().Length == 0 ? null : new object[] { argument };
            try {
                return method.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
                return null;
            } catch (ArgumentException e) {
                Debug.LogException(e);
                return null;
            }
        }

        /// <summary>Calls a message method by name, if the behaviour has it; true when it did.</summary>
        internal static bool InvokeMessage(MonoBehaviour target, string name, object argument) {
            MethodInfo method = FindMethod(target.GetType(), name, argument);
            if (method == null) {
                return false;
            }
            object result = Call(target, method, argument);
            // A message method that is a coroutine (IEnumerator Start) runs as one.
            IEnumerator routine = result as IEnumerator;
            if (routine != null) {
                StartCoroutine(target, routine, name);
            }
            return true;
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
            if (routine == null) {
                return null;
            }
            if (owner.owner == null || !owner.owner.activeInHierarchy || owner.owner.isAsset) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.routine = routine;
            c.methodName = methodName;
            // The first step runs before the coroutine is listed, so a StopCoroutine of its own
            // name in that step stops the ones already running, not itself.
            Step(owner, c);
            if (!c.done) {
                owner.coroutines.Add(c);
            }
            return c;
        }

        static void Step(MonoBehaviour owner, Coroutine c) {
            bool more;
            try {
                more = c.routine.MoveNext();
            } catch (Exception e) {
                Debug.LogException(e);
                more = false;
            }
            if (!more) {
                c.done = true;
                return;
            }
            c.current = c.routine.Current;
            WaitForSeconds wait = c.current as WaitForSeconds;
            if (wait != null) {
                c.resumeTime = Time.time + wait.seconds;
            }
        }

        static void RunCoroutines() {
            foreach (MonoBehaviour mb in behaviours.ToArray()) {
                if (mb.coroutines.Count == 0 || !IsLive(mb)) {
                    continue;
                }
                foreach (Coroutine c in mb.coroutines.ToArray()) {
                    if (c.done || !IsLive(mb)) {
                        continue;
                    }
                    Coroutine inner = c.current as Coroutine;
                    if (inner != null && !inner.done) {
                        continue;
                    }
                    if (c.current is WaitForSeconds && Time.time < c.resumeTime - 1e-6f) {
                        continue;
                    }
                    Step(mb, c);
                }
                mb.coroutines.RemoveAll(c => c.done);
            }
        }

        internal static IEnumerator Delay(MonoBehaviour target, string methodName, float time) {
            yield return new WaitForSeconds(time);
            InvokeMessage(target, methodName, null);
        }
    }
}
