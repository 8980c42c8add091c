// A stand-in for Unity's scene objects, not Unity itself.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        // Copied components' references to one another point at the copies.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject { active = original.active };
            var copies = new Dictionary<object, object> { { original, copy } };
            original.components.ForEach(c => copies[c] = c.MemberwiseClone());
            copy.components = original.components.ConvertAll(c => (Component)copies[c]);
            foreach (var component in copy.components)
            {
                for (var type = component.GetType(); type != null; type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is object value && copies.TryGetValue(value, out var match))
                        {
                            field.SetValue(component, match);
                        }
                    }
                }
            }
            // Here Awake runs on every copy, active or not, and before the pose below is set;
            // Unity places the copy first and wakes only active copies.
            copy.components.ForEach(c => c.Call("Awake"));
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
    }

    public class GameObject : Object
    {
        public static List<GameObject> live = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject()
        {
            live.Add(this);
            components.Add(new Transform { gameObject = this });
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;

        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                components.FindAll(c => c is Behaviour b && b.enabled).ForEach(c => c.Call(value ? "OnEnable" : "OnDisable"));
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            // Only Awake is called here; Unity also calls OnEnable at this point when the object
            // is active.
            component.Call("Awake");
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        /// <summary>
        /// A component without the method is skipped silently; Unity's default SendMessage logs an
        /// error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName) => Array.ForEach(components.ToArray(), c => c.Call(methodName));
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void Call(string methodName)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    // No parents: the local pose is the pose.
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localPosition { get => position; set => position = value; }
        public Quaternion localRotation { get => rotation; set => rotation = value; }
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    if (gameObject.activeSelf)
                    {
                        Call(value ? "OnEnable" : "OnDisable");
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour {}
}

namespace UnityEngine.UI {}
namespace UnityEngine.Rendering {}
namespace UnityEngine.Audio {}
