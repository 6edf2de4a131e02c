// Stand-in for Unity's objects, game objects and components: a plain replacement written from the scripts' calls. Not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;
        private readonly int id = ++lastId;
        internal bool destroyed;
        public string name;

        public int GetInstanceID() => id;

        // Ends the object at once; from then on it compares equal to null, as in Unity.
        public static void Destroy(Object obj)
        {
            // Unity destroys only after the current frame's update loop and calls OnDestroy on the
            // behaviours first; this stub removes the object at once and sends no message.
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToList()) Destroy(child.gameObject);
                foreach (Component component in gameObject.components) component.destroyed = true;
                GameObject.all.Remove(gameObject);
            }
            else if (obj is Component component) component.gameObject.components.Remove(component);
            obj.destroyed = true;
        }

        /// <summary>
        /// Any object is marked kept here, while Unity's DontDestroyOnLoad only works on a root
        /// GameObject and warns for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new();
        internal readonly List<Component> components = new();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            AddComponent(typeof(Transform));
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Unlike Unity, turning an object on or off sends no OnEnable or OnDisable to its
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        // A Transform subclass (RectTransform) takes the place of the object's Transform, as on Unity's UI objects.
        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            component.name = name;
            if (component is Transform added)
            {
                components.Remove(transform);
                transform = added;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive objects are searched too, while Unity's default skips components on inactive
        /// objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);

        public static GameObject Find(string name) => all.FirstOrDefault(gameObject => gameObject.name == name && gameObject.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awoken, started;

        // Turning a behaviour on calls its OnEnable again, as in Unity.
        public bool enabled
        {
            get => isEnabled;
            set
            {
                // Turning a behaviour off sends no OnDisable here, unlike Unity.
                bool turnedOn = value && !isEnabled;
                isEnabled = value;
                if (turnedOn && awoken && gameObject.activeInHierarchy) Player.Send(this, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Player.Run(this, routine);
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new();
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public void Rotate(Vector3 axis, float angle) => rotation = rotation * Quaternion.AngleAxis(angle, axis);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
    }

    // Maps screen to world orthographically about the camera's position, one unit a pixel.
    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes the first camera found on any object and ignores the MainCamera tag and the
        /// enabled state, both of which Unity's Camera.main requires.
        /// </summary>
        public static Camera main => GameObject.all.Select(gameObject => gameObject.GetComponent<Camera>()).FirstOrDefault(camera => camera != null);
        public Vector3 WorldToScreenPoint(Vector3 position) => position - transform.position;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position + transform.position;
    }

    // Plays nothing: it keeps the triggers it was given, in order, for the host to read.
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new();
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class Sprite : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeFieldAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
