// Stand-in for the engine's Transform: parent/child hierarchy with local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        private Vector3 localPositionField = Vector3.zero;
        private Quaternion localRotationField = Quaternion.identity;
        private Vector3 localScaleField = Vector3.one;
        private Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return localPositionField; }
            set { localPositionField = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationField; }
            set { localRotationField = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleField; }
            set { localScaleField = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationField.eulerAngles; }
            set { localRotationField = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
            set { localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        // Scale is composed componentwise, which is exact while no parent is both rotated and scaled unevenly.
        internal Vector3 lossyScale
        {
            // Unity exposes lossyScale as a public read-only property, but here it is internal, so
            // code outside this assembly cannot read it.
            get { return parentField == null ? localScaleField : Scale(parentField.lossyScale, localScaleField); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get { return Matrix4x4.TRS(position, rotation, lossyScale); }
        }

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return parentField == null ? this : parentField.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            // For a bad index Unity throws a UnityException saying the child is out of bounds, but
            // here the list indexer throws ArgumentOutOfRangeException.
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Transform p = parent;
            for (Transform t = p; t != null; t = t.parentField)
            {
                if (t == this)
                {
                    Debug.LogError("A transform cannot be parented to itself or to one of its children.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            // Unity also sends OnTransformParentChanged to the moved object when its parent
            // changes, but no such message is sent here.
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                localScale = p == null ? worldScale : Divide(worldScale, p.lossyScale);
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                gameObject.PropagateActive(!wasActive, true);
            }
        }

        // Links into the hierarchy without touching local values or calling messages.
        internal void SetParentRaw(Transform p)
        {
            if (parentField != null)
            {
                parentField.children.Remove(this);
            }
            parentField = p;
            if (p != null)
            {
                p.children.Add(this);
                gameObject.SetSceneInTree(p.gameObject.sceneHandle);
            }
        }

        // Takes over the place of another transform on the same object (adding a RectTransform).
        internal void ReplaceTransform(Transform old)
        {
            localPositionField = old.localPositionField;
            localRotationField = old.localRotationField;
            localScaleField = old.localScaleField;
            parentField = old.parentField;
            if (parentField != null)
            {
                parentField.children[parentField.children.IndexOf(old)] = this;
            }
            children.AddRange(old.children);
            foreach (Transform child in children)
            {
                child.parentField = this;
            }
            old.children.Clear();
            old.parentField = null;
            old.destroyed = true;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Scale(lossyScale, point);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return Divide(Quaternion.Inverse(rotation) * (point - position), lossyScale);
        }

        public Vector3 InverseTransformVector(Vector3 vector)
        {
            return Divide(Quaternion.Inverse(rotation) * vector, lossyScale);
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers.x, eulers.y, eulers.z, Space.Self);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(xAngle, yAngle, zAngle, Space.Self);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion turn = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self)
            {
                localRotationField = localRotationField * turn;
            }
            else
            {
                rotation = turn * rotation;
            }
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotationField = localRotationField * Quaternion.AngleAxis(angle, axis);
        }

        public void LookAt(Transform target)
        {
            Vector3 direction = target.position - position;
            if (direction.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }

        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        private static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = Vector2.zero;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            // Unity's rect also depends on the anchors, and sizeDelta equals the size only when
            // the anchors meet at one point, which is the only case this stub models.
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }
}
