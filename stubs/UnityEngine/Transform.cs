// Stand-in for the engine's (Unity 4) Transform: parent and children, local and world placement,
// Find/FindChild with "A/B" paths, enumeration over the children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue = Vector3.zero;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;

        public Vector3 localPosition {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Quaternion localRotation {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Vector3 localScale {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 localEulerAngles {
            get { return localRotationValue.eulerAngles; }
            set { localRotationValue = Quaternion.Euler(value); }
        }

        public Vector3 position {
            get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
            set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation {
            get { return parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
            set { localRotationValue = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale {
            // Scales are multiplied axis by axis, ignoring rotation; with a rotated parent and
            // uneven scales this gives other numbers than Unity, whose lossy scale comes from the
            // world matrix.
            get { return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); }
        }

        public Transform parent {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        /// <summary>Unity 4's parent setter: the world placement stays.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays) {
            if (newParent == parentTransform) {
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = owner.activeInHierarchy;
            if (parentTransform != null) {
                parentTransform.children.Remove(this);
            } else {
                Engine.RemoveRoot(owner);
            }
            parentTransform = newParent;
            if (newParent != null) {
                newParent.children.Add(this);
            } else if (!owner.isAsset) {
                Engine.AddRoot(owner);
            }
            if (worldPositionStays) {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            Engine.OnActivityChanged(owner, wasActive);
        }

        static float Divide(float a, float b) {
            return b == 0 ? a : a / b;
        }

        public Vector3 TransformPoint(Vector3 p) {
            Vector3 local = localRotationValue * Vector3.Scale(localScaleValue, p) + localPositionValue;
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            Vector3 unrotated = Quaternion.Inverse(localRotationValue) * (inParent - localPositionValue);
            return new Vector3(Divide(unrotated.x, localScaleValue.x), Divide(unrotated.y, localScaleValue.y), Divide(unrotated.z, localScaleValue.z));
        }

        public Vector3 TransformDirection(Vector3 d) {
            return rotation * d;
        }

        public Vector3 InverseTransformDirection(Vector3 d) {
            return Quaternion.Inverse(rotation) * d;
        }

        public Vector3 InverseTransformDirection(float x, float y, float z) {
            return InverseTransformDirection(new Vector3(x, y, z));
        }

        public void Translate(Vector3 translation) {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo) {
            if (relativeTo == Space.Self) {
                position = position + TransformDirection(translation);
            } else {
                position = position + translation;
            }
        }

        public void Translate(float x, float y, float z) {
            Translate(new Vector3(x, y, z), Space.Self);
        }

        public void Translate(float x, float y, float z, Space relativeTo) {
            Translate(new Vector3(x, y, z), relativeTo);
        }

        public void Rotate(Vector3 eulerAngles) {
            Rotate(eulerAngles, Space.Self);
        }

        public void Rotate(Vector3 eulerAngles, Space relativeTo) {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self) {
                localRotationValue = localRotationValue * q;
            } else {
                rotation = q * rotation;
            }
        }

        public void Rotate(float x, float y, float z) {
            Rotate(new Vector3(x, y, z), Space.Self);
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) {
            // An index out of range throws the list's ArgumentOutOfRangeException here, where
            // Unity throws its own child-out-of-bounds exception.
            return children[index];
        }

        /// <summary>A child by name, or by a path of names separated by "/"; inactive ones too.</summary>
        public Transform Find(string name) {
            Transform current = this;
            foreach (string part in name.Split('/')) {
                Transform next = null;
                foreach (Transform child in current.children) {
                    if (child.owner.name == part && !child.owner.destroyed) {
                        next = child;
                        break;
                    }
                }
                if (next == null) {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name) {
            return Find(name);
        }

        public bool IsChildOf(Transform other) {
            for (Transform t = this; t != null; t = t.parentTransform) {
                if (t == other) {
                    return true;
                }
            }
            return false;
        }

        public void DetachChildren() {
            foreach (Transform child in children.ToArray()) {
                child.parent = null;
            }
        }

        public IEnumerator GetEnumerator() {
            return children.ToArray().GetEnumerator();
        }
    }
}
