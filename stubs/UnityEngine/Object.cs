// Stand-in for Unity's object model: objects, game objects and their components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private bool destroyed;

        /// <summary>False for null and for a destroyed object, as in Unity.</summary>
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        /// <summary>
        /// Here the object counts as destroyed at once, whereas Unity delays actual destruction
        /// until after the current Update loop.
        /// </summary>
        public static void Destroy(Object o)
        {
            o.destroyed = true;
            if (o is GameObject go)
                foreach (Component c in go.components)
                    c.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        public string name;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            foreach (Type type in components)
            {
                Component c = (Component)Activator.CreateInstance(type);
                c.gameObject = this;
                this.components.Add(c);
                if (c is MonoBehaviour behaviour)
                    Host.behaviours.Add(behaviour);
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
    }

    /// <summary>The host calls Update() and OnGUI() where a subclass declares them.</summary>
    public class MonoBehaviour : Component
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
