// Stand-in for Unity's legacy Animation: named states on layers, clips whose curves are sampled every
// frame onto the Transform and the Renderer's material; a state ends at its clip's last key.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                return this.states.TryGetValue(name, out state) ? state : null;
            }
        }

        public void AddClip(AnimationClip clip, string name)
        {
            this.states[name] = new AnimationState { clip = clip };
        }

        public bool Play(string name)
        {
            var state = this[name];
            if (state == null)
            {
                Debug.Log("The animation state " + name + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (var other in this.states.Values.Where(s => s.layer == state.layer))
            {
                other.enabled = false;
            }
            state.time = 0;
            state.enabled = true;
            return true;
        }

        public void Stop()
        {
            foreach (var state in this.states.Values)
            {
                state.enabled = false;
                state.time = 0;
            }
        }

        public void Stop(string name)
        {
            var state = this[name];
            if (state != null)
            {
                state.enabled = false;
                state.time = 0;
            }
        }

        internal void Sample(float deltaTime)
        {
            foreach (var state in this.states.Values.Where(s => s.enabled))
            {
                state.time += deltaTime * state.speed;
                var length = state.clip.length;
                if (state.time >= length || state.time <= 0)
                {
                    state.time = Math.Clamp(state.time, 0, length);
                    state.enabled = false;
                }
                foreach (var curve in state.clip.curves)
                {
                    this.Apply(curve.Key, curve.Value.Evaluate(state.time));
                }
            }
        }

        private void Apply(string property, float value)
        {
            var t = this.transform;
            switch (property)
            {
                case "m_LocalPosition.x": t.localPosition.x = value; break;
                case "m_LocalPosition.y": t.localPosition.y = value; break;
                case "m_LocalPosition.z": t.localPosition.z = value; break;
                case "m_LocalScale.x": t.localScale.x = value; break;
                case "m_LocalScale.y": t.localScale.y = value; break;
                case "m_LocalScale.z": t.localScale.z = value; break;
                // Only local position and local scale components, plus material floats, are
                // applied; any other Transform property name falls to the material branch, unlike
                // Unity, which animates rotation and more.
                default:
                    this.GetComponent<Renderer>().material.SetFloat(property.Substring("material.".Length), value);
                    break;
            }
        }
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public int layer;
        public float time;
        public float speed = 1;
        public bool enabled;

        public float length
        {
            get { return this.clip.length; }
        }
    }

    public class AnimationClip : Object
    {
        internal readonly Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();

        public float length
        {
            get { return this.curves.Count == 0 ? 0 : this.curves.Values.Max(c => c.end); }
        }

        /// <summary>
        /// relativePath and type are ignored, so curves are keyed only by property name, unlike
        /// Unity, which binds each curve to that component type at that child path.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            this.curves[propertyName] = curve;
        }
    }

    public class AnimationCurve
    {
        private float start, startValue, endValue;
        internal float end;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { start = timeStart, startValue = valueStart, end = timeEnd, endValue = valueEnd };
        }

        public float Evaluate(float time)
        {
            var t = Math.Clamp((time - this.start) / (this.end - this.start), 0, 1);
            return this.startValue + (this.endValue - this.startValue) * t;
        }
    }
}
