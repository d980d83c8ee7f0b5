// Stand-in for the engine's (Unity 4) Instantiate: it copies the whole object tree with its
// components and the field values that Unity serialises (public or [SerializeField] fields of
// serialisable types). References that point inside the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    internal static class Cloner {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original) {
            if (original == null) {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            Component sourceComponent = original as Component;
            if (source == null && sourceComponent != null) {
                source = sourceComponent.owner;
            }
            // Every object that is not a GameObject or a component comes back as itself in this
            // stub, whereas Unity's Instantiate also makes a new copy of an asset such as a
            // material or a scriptable object.
            if (source == null) {
                // An asset (clip, collection, text) is shared, not copied.
                return original;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyTree(source, null, map);
            clone.name = source.name + "(Clone)";
            Transform t = clone.transformComponent;
            t.localPositionValue = source.transformComponent.position;
            t.localRotationValue = source.transformComponent.rotation;
            t.localScaleValue = source.transformComponent.lossyScale;
            foreach (KeyValuePair<Object, Object> pair in map) {
                Component from = pair.Key as Component;
                if (from != null && !(from is Transform)) {
                    CopyFields(from, pair.Value, from.GetType(), map);
                }
            }
            Engine.AddRoot(clone);
            Engine.AwakenTree(clone);
            return sourceComponent != null ? map[sourceComponent] : clone;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            GameObject copy = new GameObject(source.name, true);
            copy.isAsset = false;
            copy.activeFlag = source.activeFlag;
            map[source] = copy;
            Transform from = source.transformComponent;
            Transform to = copy.transformComponent;
            map[from] = to;
            to.localPositionValue = from.localPositionValue;
            to.localRotationValue = from.localRotationValue;
            to.localScaleValue = from.localScaleValue;
            if (parent != null) {
                to.parentTransform = parent;
                parent.children.Add(to);
            }
            foreach (Component c in source.components) {
                if (c is Transform || c.destroyed) {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.owner = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in from.children) {
                if (!child.owner.destroyed) {
                    CopyTree(child.owner, to, map);
                }
            }
            return copy;
        }

        static FieldInfo[] SerializedFields(Type type) {
            FieldInfo[] fields;
            if (fieldCache.TryGetValue(type, out fields)) {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) {
                        continue;
                    }
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) {
                        continue;
                    }
                    if (IsSerializable(f.FieldType)) {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        static bool IsSerializable(Type type) {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(type)) {
                return true;
            }
            if (type.IsValueType) {
                return type.Namespace == "UnityEngine" || type.IsSerializable;
            }
            if (type.IsArray) {
                return type.GetArrayRank() == 1 && !type.GetElementType().IsArray && IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            return type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type);
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map) {
            foreach (FieldInfo f in SerializedFields(type)) {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
            }
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map) {
            // A null field of a plain serialisable class stays null in this stub, whereas Unity's
            // serialiser gives such a field a new default instance.
            if (value == null) {
                return null;
            }
            Object o = value as Object;
            if (o != null) {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (type.IsArray) {
                Array source = (Array)value;
                Type element = type.GetElementType();
                Array copy = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++) {
                    copy.SetValue(CopyValue(source.GetValue(i), element, map), i);
                }
                return copy;
            }
            if (value is IList && type.IsGenericType) {
                Type element = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) {
                    copy.Add(CopyValue(item, element, map));
                }
                return copy;
            }
            if (type.IsClass && type != typeof(string)) {
                object copy = Activator.CreateInstance(value.GetType(), true);
                // This stub copies every instance field of a nested class, including private
                // fields without SerializeField and readonly fields, while Unity copies only the
                // fields it serialises.
                foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                    if (!f.IsNotSerialized && IsSerializable(f.FieldType)) {
                        f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map));
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
