// Stand-in for Unity's cameras, colliders and renderers: orthographic cameras looking along +z,
// box colliders hit by rays, and materials holding textures and floats.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return Engine.Active<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
        }

        private Vector3 HalfSize
        {
            get { return new Vector3(this.orthographicSize * Screen.width / Screen.height, this.orthographicSize, 0); }
        }

        /// <summary>
        /// Ignores rotation and projection mode, as if orthographic and facing +z, where Unity uses
        /// both.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            var half = this.HalfSize;
            var eye = this.transform.position;
            return new Vector3(eye.x + (point.x / Screen.width * 2 - 1) * half.x, eye.y + (point.y / Screen.height * 2 - 1) * half.y, eye.z + point.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            var half = this.HalfSize;
            var eye = this.transform.position;
            return new Vector3(((point.x - eye.x) / half.x + 1) / 2 * Screen.width, ((point.y - eye.y) / half.y + 1) / 2 * Screen.height, point.z - eye.z);
        }

        public Ray ScreenPointToRay(Vector3 point)
        {
            // The ray starts at the camera's z, not at the near clip plane as in Unity.
            return new Ray(this.ScreenToWorldPoint(new Vector3(point.x, point.y, 0)), new Vector3(0, 0, 1));
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        // The nearest enabled box collider of an active object along the ray, within the distance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            // Only enabled box colliders are tested, and a ray starting inside one hits it at
            // distance 0, unlike Unity, which tests every collider type and misses those holding
            // the origin.
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (var box in Engine.Active<BoxCollider>().Where(b => b.enabled))
            {
                var d = box.Hit(ray);
                if (d <= distance && d < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { collider = box, distance = d };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // Distance along the ray to this box (slab test), or infinity when it misses.
        internal float Hit(Ray ray)
        {
            // The box stays axis-aligned, ignoring the transform's rotation, unlike Unity's.
            var scale = this.transform.lossyScale;
            var middle = this.transform.TransformPoint(this.center);
            float near = 0, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; ++axis)
            {
                var half = Math.Abs(this.size[axis] * scale[axis]) / 2;
                var o = ray.origin[axis] - middle[axis];
                var d = ray.direction[axis];
                if (d == 0)
                {
                    if (Math.Abs(o) > half)
                    {
                        return float.PositiveInfinity;
                    }
                    continue;
                }
                var t1 = (-half - o) / d;
                var t2 = (half - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : float.PositiveInfinity;
        }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Material
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Texture mainTexture
        {
            get { return this.GetTexture("_MainTex"); }
            set { this.SetTexture("_MainTex", value); }
        }

        public float GetFloat(string name)
        {
            float value;
            return this.floats.TryGetValue(name, out value) ? value : 0;
        }

        public void SetFloat(string name, float value)
        {
            this.floats[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture value;
            return this.textures.TryGetValue(name, out value) ? value : null;
        }

        public void SetTexture(string name, Texture value)
        {
            this.textures[name] = value;
        }
    }

    public class Texture : Object
    {
    }
}
