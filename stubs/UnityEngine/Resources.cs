// Stand-in for the engine's (Unity 4) Resources. It reads the folder Resources beside the binaries
// (src/Resources): "Name.xml" is a prefab view when its root element is GameObject, else a
// TextAsset; "Name.wav" is a blank audio clip, "Name.anim" a blank animation clip,
// "Name.collection" a blank tk2d sprite collection and "Name.library" a tk2d animation library.
// A missing name gives null, as in Unity. Loaded assets are kept, so each name is one object.
//
// A prefab view: an element GameObject (attributes name, and active, position, scale, rotation) is
// an object, nested for children; any other element is a component of that type on its parent
// object, and its attributes set the fields or properties of that name: a number, a boolean or a
// string as written; for a GameObject, Transform or component member, a path inside the prefab
// ("." is the root); "@Name" for another resource by name; lists separated by ";".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace UnityEngine {
    public class AsyncOperation : YieldInstruction {
        /// <summary>
        /// This is always true in this stub, because nothing loads in the background; Unity's value
        /// stays false until the operation ends.
        /// </summary>
        public bool isDone { get { return true; } }
    }

    public static class Resources {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static Dictionary<string, Type> componentTypes;
        static string root;

        /// <summary>The folder read; by default "Resources" beside the binaries.</summary>
        public static string Root {
            get { return root ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set { root = value; }
        }

        internal static void Reset() {
            cache.Clear();
        }

        public static Object Load(string path) {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance) {
            Object asset = LoadAsset(path);
            if (asset == null) {
                return null;
            }
            if (systemTypeInstance.IsInstanceOfType(asset)) {
                return asset;
            }
            GameObject go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance)) {
                return go.GetComponent(systemTypeInstance);
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object {
            return (T)Load(path, typeof(T));
        }

        /// <summary>
        /// Nothing is unloaded in this stub, and the cache keeps every loaded asset until Reset;
        /// Unity frees assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() {
            return new AsyncOperation();
        }

        static Object LoadAsset(string path) {
            Object asset;
            if (cache.TryGetValue(path, out asset)) {
                return asset;
            }
            string basePath = Path.Combine(Root, path);
            if (File.Exists(basePath + ".xml")) {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(basePath + ".xml");
                if (doc.DocumentElement.Name == "GameObject") {
                    asset = LoadView(doc.DocumentElement, path);
                } else {
                    asset = new TextAsset(File.ReadAllText(basePath + ".xml"));
                }
            } else if (File.Exists(basePath + ".wav")) {
                asset = new AudioClip();
            } else if (File.Exists(basePath + ".anim")) {
                asset = new AnimationClip();
            } else if (File.Exists(basePath + ".collection")) {
                asset = new tk2dSpriteCollectionData();
            } else if (File.Exists(basePath + ".library")) {
                asset = tk2dSpriteAnimation.FromText(File.ReadAllText(basePath + ".library"));
            } else {
                return null;
            }
            asset.name = Path.GetFileName(path);
            cache[path] = asset;
            return asset;
        }

        // ---- Prefab views ----

        static GameObject LoadView(XmlElement element, string path) {
            List<KeyValuePair<Component, XmlElement>> pending = new List<KeyValuePair<Component, XmlElement>>();
            GameObject go = BuildObject(element, null, pending, path);
            foreach (KeyValuePair<Component, XmlElement> p in pending) {
                foreach (XmlAttribute attribute in p.Value.Attributes) {
                    SetMember(p.Key, attribute.Name, attribute.Value, go, path);
                }
            }
            return go;
        }

        static GameObject BuildObject(XmlElement element, Transform parent, List<KeyValuePair<Component, XmlElement>> pending, string path) {
            GameObject go = new GameObject(element.GetAttribute("name"), true);
            if (element.HasAttribute("active")) {
                go.activeFlag = bool.Parse(element.GetAttribute("active"));
            }
            Transform t = go.transformComponent;
            if (element.HasAttribute("position")) {
                t.localPositionValue = (Vector3)Parse(typeof(Vector3), element.GetAttribute("position"));
            }
            if (element.HasAttribute("scale")) {
                t.localScaleValue = (Vector3)Parse(typeof(Vector3), element.GetAttribute("scale"));
            }
            if (element.HasAttribute("rotation")) {
                t.localRotationValue = Quaternion.Euler((Vector3)Parse(typeof(Vector3), element.GetAttribute("rotation")));
            }
            if (parent != null) {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            foreach (XmlNode node in element.ChildNodes) {
                XmlElement child = node as XmlElement;
                if (child == null) {
                    continue;
                }
                if (child.Name == "GameObject") {
                    BuildObject(child, t, pending, path);
                    continue;
                }
                Type type = ComponentType(child.Name);
                if (type == null) {
                    throw new InvalidDataException(path + ": no component type " + child.Name);
                }
                Component c = go.GetComponent(type);
                if (c == null || c.GetType() != type) {
                    c = go.AttachComponent(type);
                }
                pending.Add(new KeyValuePair<Component, XmlElement>(c, child));
            }
            return go;
        }

        static Type ComponentType(string typeName) {
            Type type;
            if (componentTypes != null && componentTypes.TryGetValue(typeName, out type)) {
                return type;
            }
            componentTypes = new Dictionary<string, Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                Type[] types;
                try {
                    types = assembly.GetTypes();
                } catch (ReflectionTypeLoadException e) {
                    types = e.Types;
                }
                foreach (Type t in types) {
                    if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !componentTypes.ContainsKey(t.Name)) {
                        componentTypes[t.Name] = t;
                    }
                }
            }
            return componentTypes.TryGetValue(typeName, out type) ? type : null;
        }

        static void SetMember(Component c, string memberName, string text, GameObject viewRoot, string path) {
            for (Type t = c.GetType(); t != null; t = t.BaseType) {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo field = t.GetField(memberName, flags);
                if (field != null) {
                    field.SetValue(c, Convert(field.FieldType, text, viewRoot, path));
                    return;
                }
                PropertyInfo property = t.GetProperty(memberName, flags);
                if (property != null && property.CanWrite) {
                    property.SetValue(c, Convert(property.PropertyType, text, viewRoot, path));
                    return;
                }
            }
            throw new InvalidDataException(path + ": " + c.GetType().Name + " has no member " + memberName);
        }

        static object Convert(Type type, string text, GameObject viewRoot, string path) {
            if (type.IsArray) {
                Type element = type.GetElementType();
                string[] parts = text.Length == 0 ? new string[0] : text.Split(';');
                Array array = Array.CreateInstance(element, parts.Length);
                for (int i = 0; i < parts.Length; i++) {
                    array.SetValue(Convert(element, parts[i].Trim(), viewRoot, path), i);
                }
                return array;
            }
            if (typeof(Object).IsAssignableFrom(type)) {
                if (text.StartsWith("@")) {
                    Object asset = Load(text.Substring(1), type);
                    if (asset == null) {
                        throw new InvalidDataException(path + ": no resource " + text);
                    }
                    return asset;
                }
                Transform target = text == "." ? viewRoot.transformComponent : viewRoot.transformComponent.Find(text);
                if (target == null) {
                    throw new InvalidDataException(path + ": no object " + text);
                }
                if (type == typeof(GameObject)) {
                    return target.owner;
                }
                Component found = target.owner.GetComponent(type);
                if (found == null) {
                    throw new InvalidDataException(path + ": " + text + " has no " + type.Name);
                }
                return found;
            }
            return Parse(type, text);
        }

        static object Parse(Type type, string text) {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) {
                return text.Replace("\\n", "\n");
            }
            if (type.IsEnum) {
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color)) {
                string[] parts = text.Split(',');
                float[] v = new float[4];
                v[3] = 1;
                for (int i = 0; i < parts.Length && i < 4; i++) {
                    v[i] = float.Parse(parts[i].Trim(), inv);
                }
                if (type == typeof(Vector2)) {
                    return new Vector2(v[0], v[1]);
                }
                if (type == typeof(Vector3)) {
                    return new Vector3(v[0], v[1], parts.Length > 2 ? v[2] : 0);
                }
                return new Color(v[0], v[1], v[2], v[3]);
            }
            return System.Convert.ChangeType(text, type, inv);
        }
    }
}
