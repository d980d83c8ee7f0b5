// Stand-in for the engine's (Unity 4) object model: Object, GameObject, Component, Behaviour and
// MonoBehaviour, with the lifetime rules of Unity (a destroyed object equals null, Destroy takes
// effect at the end of the frame, Instantiate copies a whole tree and names it "Name(Clone)").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class Object {
        internal bool destroyed;
        string objectName = "";

        public virtual string name {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool IsNull(Object o) {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static implicit operator bool(Object o) {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b) {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull) {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public override bool Equals(object other) {
            if (other != null && !(other is Object)) {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode() {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString() {
            return name + " (" + GetType().Name + ")";
        }

        public static Object Instantiate(Object original) {
            return Cloner.Instantiate(original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            Object clone = Cloner.Instantiate(original);
            Transform t = clone is GameObject ? ((GameObject)clone).transform : ((Component)clone).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        public static void Destroy(Object obj) {
            Engine.Destroy(obj);
        }

        /// <summary>
        /// The delay is ignored in this stub, so the object is destroyed just as by Destroy(obj);
        /// Unity waits that many seconds before destroying it.
        /// </summary>
        public static void Destroy(Object obj, float delay) {
            Engine.Destroy(obj);
        }

        public static void DestroyImmediate(Object obj) {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target) {
            // There is one scene and it is never unloaded, so every object already survives.
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool activeFlag = true;
        // A prefab held by Resources: it is no part of the scene, so it is never found, updated or
        // awoken; Instantiate makes scene copies of it.
        internal bool isAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset) {
            this.name = name;
            isAsset = asset;
            transformComponent = new Transform();
            transformComponent.owner = this;
            components.Add(transformComponent);
            if (!asset) {
                Engine.AddRoot(this);
            }
        }

        public Transform transform { get { return transformComponent; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeFlag; } }

        public bool activeInHierarchy {
            get {
                if (!activeFlag) {
                    return false;
                }
                Transform p = transformComponent.parentTransform;
                return p == null || p.owner.activeInHierarchy;
            }
        }

        public void SetActive(bool value) {
            if (activeFlag == value) {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeFlag = value;
            Engine.OnActivityChanged(this, wasActive);
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T GetComponent<T>() where T : Component {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type) {
            foreach (Component c in components) {
                if (!c.destroyed && type.IsInstanceOfType(c)) {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type) {
            foreach (Component c in components) {
                if (!c.destroyed && c.GetType().Name == type) {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component {
            List<T> found = new List<T>();
            foreach (Component c in components) {
                if (!c.destroyed && c is T) {
                    found.Add((T)c);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component {
            return (T)GetComponentInChildren(typeof(T));
        }

        public Component GetComponentInChildren(Type type) {
            if (!activeInHierarchy) {
                return null;
            }
            Component c = GetComponent(type);
            if (c != null) {
                return c;
            }
            foreach (Transform child in transformComponent.children) {
                c = child.owner.GetComponentInChildren(type);
                if (c != null) {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        void CollectInChildren<T>(List<T> found, bool includeInactive) where T : Component {
            if (!includeInactive && !activeInHierarchy) {
                return;
            }
            foreach (Component c in components) {
                if (!c.destroyed && c is T) {
                    found.Add((T)c);
                }
            }
            foreach (Transform child in transformComponent.children) {
                child.owner.CollectInChildren(found, includeInactive);
            }
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type) {
            Component c = AttachComponent(type);
            Engine.OnComponentAdded(c);
            return c;
        }

        // Adds the component and the ones it requires, with no Awake: the view loader and Instantiate
        // wake the whole tree once it is built.
        internal Component AttachComponent(Type type) {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                if (GetComponent(req.m_Type0) == null) {
                    AttachComponent(req.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            return c;
        }

        public void SendMessage(string methodName) {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value) {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options) {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            bool received = false;
            foreach (Component c in components.ToArray()) {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) {
                    continue;
                }
                if (Engine.InvokeMessage(mb, methodName, value)) {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver) {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name) {
            return Engine.Find(name);
        }
    }

    public class Component : Object {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transformComponent; } }

        public override string name {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public Renderer renderer { get { return owner.renderer; } }
        public Collider collider { get { return owner.collider; } }
        public Animation animation { get { return owner.animation; } }
        public AudioSource audio { get { return owner.audio; } }

        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() where T : Component { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return owner.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }

        // Called by the engine when the component's object first becomes active in the scene.
        internal virtual void OnEngineAwake() { }
    }

    public class Behaviour : Component {
        [SerializeField] bool behaviourEnabled = true;

        public bool enabled {
            get { return behaviourEnabled; }
            // Setting this only stores the flag in this stub; Unity also calls OnEnable or
            // OnDisable on the component when the value changes on an active object.
            set { behaviourEnabled = value; }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction {
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal object current;
        internal float resumeTime;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// In this stub the value is only stored and is false until set; in Unity it defaults to
        /// true and decides whether the layout pass of OnGUI runs.
        /// </summary>
        public bool useGUILayout { get; set; }

        public static void print(object message) {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine) {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value) {
            MethodInfo method = Engine.FindMethod(GetType(), methodName, value);
            if (method == null) {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)Engine.Call(this, method, value);
            if (routine == null) {
                return null;
            }
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) {
            foreach (Coroutine c in coroutines) {
                if (c.methodName == methodName) {
                    c.done = true;
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        public void StopAllCoroutines() {
            foreach (Coroutine c in coroutines) {
                c.done = true;
            }
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time) {
            StartCoroutine(Engine.Delay(this, methodName, time));
        }
    }
}
