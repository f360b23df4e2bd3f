// Stand-in for UnityEngine.Transform (Unity engine scene hierarchy; no Unity available here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentValue;
        private Vector3 localPositionValue = Vector3.zero;
        private Quaternion localRotationValue = Quaternion.identity;
        private Vector3 localScaleValue = Vector3.one;

        /// <summary>
        /// This is not part of Unity's Transform. It swaps this transform for another on the same
        /// object, handing over its parent, children, local values and component slot.
        /// </summary>
        internal void ReplaceWith(Transform replacement)
        {
            GameObject go = gameObject;
            replacement.parentValue = parentValue;
            replacement.localPositionValue = localPositionValue;
            replacement.localRotationValue = localRotationValue;
            replacement.localScaleValue = localScaleValue;
            replacement.children.AddRange(children);
            foreach (Transform child in children) child.parentValue = replacement;
            if (parentValue != null) parentValue.children[parentValue.children.IndexOf(this)] = replacement;
            int index = go.components.IndexOf(this);
            Detach();
            destroyed = true;
            replacement.Attach(go);
            go.components.Remove(replacement);
            go.components.Insert(index, replacement);
            go.transform = replacement;
            EngineLoop.ComponentAdded(replacement);
        }

        public Transform parent
        {
            get => parentValue;
            set => SetParent(value, true);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentValue) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            int sceneHandle = root.gameObject.sceneHandle;
            parentValue?.children.Remove(this);
            parentValue = newParent;
            newParent?.children.Add(this);
            if (newParent == null) gameObject.MoveToScene(sceneHandle);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 parentScale = newParent != null ? newParent.lossyScale : Vector3.one;
                localScaleValue = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
            }
            EngineLoop.ActiveChanged(gameObject, wasActive);
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Transform root => parentValue == null ? this : parentValue.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        /// <summary>
        /// A transform with no parent gives 0 here, whereas Unity gives its index among the scene's
        /// root objects.
        /// </summary>
        public int GetSiblingIndex() => parentValue != null ? parentValue.children.IndexOf(this) : 0;

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }

        public Quaternion localRotation { get => localRotationValue; set => localRotationValue = value; }

        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }

        public Vector3 position
        {
            get => parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue);
            set => localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue;
            set => localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        /// <summary>
        /// Local scales are multiplied down the chain one component at a time, ignoring rotation.
        /// Unity derives lossyScale from the world matrix, so the two differ under a rotated parent
        /// with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }

        public Matrix4x4 localToWorldMatrix
            => parentValue == null ? Matrix4x4.TRS(localPositionValue, localRotationValue, localScaleValue)
                : parentValue.localToWorldMatrix * Matrix4x4.TRS(localPositionValue, localRotationValue, localScaleValue);

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(localRotationValue) * ((parentValue == null ? p : parentValue.InverseTransformPoint(p)) - localPositionValue);
            return new Vector3(Div(local.x, localScaleValue.x), Div(local.y, localScaleValue.y), Div(local.z, localScaleValue.z));
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        public void Translate(Vector3 translation, Space relativeTo)
            => position += relativeTo == Space.World ? translation : TransformDirection(translation);

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotationValue * q;
            else rotation = q * rotation;
        }

        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);

        public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);

        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotationValue * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
        }
    }
}
