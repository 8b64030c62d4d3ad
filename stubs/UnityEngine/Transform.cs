// Stand-in for Unity's Transform: a hierarchy whose world positions compose the parents' positions
// and scales (rotations are kept for display only).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation;

        public Transform parent
        {
            get { return this.parentTransform; }
            set
            {
                if (this.parentTransform != null)
                {
                    this.parentTransform.children.Remove(this);
                }
                else
                {
                    Engine.roots.Remove(this.gameObject);
                }
                // Keeps localPosition, so the world position can change, unlike Unity, which
                // adjusts local values to keep the world pose.
                this.parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                else
                {
                    Engine.roots.Add(this.gameObject);
                }
            }
        }

        public Vector3 position
        {
            // World positions ignore rotation, unlike Unity, where a parent's rotation turns its
            // children's offsets.
            get { return this.parentTransform == null ? this.localPosition : this.parentTransform.TransformPoint(this.localPosition); }
            set { this.localPosition = this.parentTransform == null ? value : this.parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 lossyScale
        {
            get { return this.parentTransform == null ? this.localScale : Vector3.Scale(this.parentTransform.lossyScale, this.localScale); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return this.position + Vector3.Scale(this.lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var scale = this.lossyScale;
            var offset = point - this.position;
            return new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
        }

        public int GetChildCount()
        {
            return this.children.Count;
        }

        public Transform GetChild(int index)
        {
            return this.children[index];
        }

        public Transform FindChild(string name)
        {
            return this.children.Find(c => c.name == name);
        }
    }
}
