// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject), written from the calls the scripts make; Engine.cs runs their lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return this.objectName; }
            set { this.objectName = value; }
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        // Copies a GameObject tree with its components; references inside the tree point at the copies.
        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree((GameObject)original, null, map);
            copy.name = original.name + "(Clone)";
            // Every instance field is copied, private ones included, and non-Object references
            // such as lists are shared with the original, unlike Unity, which clones only
            // serialized fields and gives the copy its own lists and arrays.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(pair.Key);
                        Object mapped;
                        if (value is Object && map.TryGetValue((Object)value, out mapped))
                        {
                            value = mapped;
                        }
                        field.SetValue(pair.Value, value);
                    }
                }
            }
            Engine.Awake(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name);
            copy.activeSelf = original.activeSelf;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localRotation = original.transform.localRotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                var made = (Component)Activator.CreateInstance(component.GetType(), true);
                made.gameObject = copy;
                copy.components.Add(made);
                map[component] = made;
            }
            for (int i = 0; i < original.transform.GetChildCount(); ++i)
            {
                CopyTree(original.transform.GetChild(i).gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>
        /// Destruction happens at once here, unlike Unity, which destroys the object at the end of
        /// the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var component = obj as Component;
            if (component != null)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                CallOnDestroy(component);
                return;
            }
            var go = (GameObject)obj;
            go.transform.parent = null;
            Engine.roots.Remove(go);
            go.Walk(false, g =>
            {
                g.destroyed = true;
                g.components.ToList().ForEach(CallOnDestroy);
            });
        }

        // Unity calls OnDestroy on a destroyed behaviour that was awoken.
        private static void CallOnDestroy(Component component)
        {
            var behaviour = component as Behaviour;
            if (behaviour != null && behaviour.awoken)
            {
                Engine.Call(behaviour, "OnDestroy", null);
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            this.activeSelf = true;
            this.transform = new Transform();
            this.transform.gameObject = this;
            this.components.Add(this.transform);
            Engine.roots.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; }

        public bool activeInHierarchy
        {
            get
            {
                var parent = this.transform.parent;
                return this.activeSelf && !this.destroyed && (parent == null ? Engine.roots.Contains(this) : parent.gameObject.activeInHierarchy);
            }
        }

        public Animation animation
        {
            get { return this.GetComponent<Animation>(); }
        }

        public void SetActive(bool value)
        {
            this.activeSelf = value;
            if (value)
            {
                Engine.Awake(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            this.components.Add(component);
            Engine.Awake(this);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return this.components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var found = new List<T>();
            this.Walk(true, g => found.AddRange(g.components.OfType<T>()));
            return found.ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            var received = false;
            foreach (var component in this.components.ToList())
            {
                received |= Engine.Call(component, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.Log("SendMessage " + methodName + " has no receiver on " + this.name);
            }
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored, so no missing receiver is ever reported, unlike
            // Unity, which logs an error under RequireReceiver when nothing receives the message.
            this.Walk(true, g => g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver));
        }

        // Visits this object and its descendants, skipping inactive ones when asked.
        internal void Walk(bool activeOnly, Action<GameObject> action)
        {
            if (activeOnly && !this.activeSelf)
            {
                return;
            }
            action(this);
            foreach (var child in this.transform.children.ToList())
            {
                child.gameObject.Walk(activeOnly, action);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name
        {
            get { return this.gameObject.name; }
            set { this.gameObject.name = value; }
        }

        public Transform transform
        {
            get { return this.gameObject.transform; }
        }

        public Animation animation
        {
            get { return this.gameObject.animation; }
        }

        public T GetComponent<T>() where T : Component
        {
            return this.gameObject.GetComponent<T>();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            this.gameObject.SendMessage(methodName, value, options);
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            this.gameObject.BroadcastMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(string methodName)
        {
            var method = Engine.Find(this.GetType(), methodName);
            Engine.StartCoroutine(this, (System.Collections.IEnumerator)method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null));
        }
    }
}
