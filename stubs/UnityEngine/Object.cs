// Stand-in for the Unity engine: the object model (Object, GameObject, Component, MonoBehaviour,
// Transform) that the game's scripts run on. Nothing is rendered and there is no editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Set at the end of the frame in which the object was destroyed; from then on it equals null.
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = (object)a == null || a.destroyed;
            bool bIsNull = (object)b == null || b.destroyed;
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, null, copies);
            foreach (Object clone in copies.Values)
            {
                Remap(clone, copies);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (MonoBehaviour behaviour in copies.Values.OfType<MonoBehaviour>())
            {
                Engine.Call(behaviour, "Awake");
            }
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = (GameObject)original.MemberwiseClone();
            copy.isPrefab = false;
            copy.components = original.components.Select(c => (Component)c.MemberwiseClone()).ToList();
            copies[original] = copy;
            for (int i = 0; i < copy.components.Count; i++)
            {
                copies[original.components[i]] = copy.components[i];
            }
            copy.transform = (Transform)copies[original.transform];
            copy.transform.parent = parent;
            copy.transform.children = new List<Transform>();
            parent?.children.Add(copy.transform);
            Engine.objects.Add(copy);
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        // A reference into the copied hierarchy is pointed at the copy; arrays are copied too.
        static void Remap(Object clone, Dictionary<Object, Object> copies)
        {
            for (Type type = clone.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(clone);
                    if (value is Array array)
                    {
                        array = (Array)array.Clone();
                        for (int i = 0; i < array.Length; i++)
                        {
                            if (array.GetValue(i) is Object item && copies.TryGetValue(item, out Object itemCopy))
                            {
                                array.SetValue(itemCopy, i);
                            }
                        }
                        field.SetValue(clone, array);
                    }
                    else if (value is Object reference && copies.TryGetValue(reference, out Object referenceCopy))
                    {
                        field.SetValue(clone, referenceCopy);
                    }
                }
            }
        }

        /// <summary>
        /// Only a GameObject can be destroyed here, and the removal waits for the end of the frame;
        /// Unity's Destroy also takes a component or any other Object and accepts a delay.
        /// </summary>
        public static void Destroy(GameObject gameObject) => Engine.destroyed.Add(gameObject);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Live().SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal List<Component> components = new List<Component>();
        internal bool isPrefab;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        // A prefab: an object outside the scene, never updated or found, only instantiated.
        public static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

        public Transform transform { get; internal set; }

        public bool activeSelf => active;

        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool inScene => !destroyed && !transform.root.gameObject.isPrefab;

        /// <summary>
        /// Only the flag changes; Unity's SetActive also calls OnEnable or OnDisable on the
        /// object's behaviours.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (inScene)
            {
                Engine.Call(component, "Awake");
            }
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public bool CompareTag(string value) => gameObject.tag == value;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        /// <summary>
        /// Inactive children are searched too; Unity's GetComponentInChildren without arguments
        /// skips components on inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invoke { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
    }

    public class Transform : Component
    {
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            // The parent's localScale is ignored, unlike Unity, where a scaled parent also scales
            // the child's offset in world space.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        internal Transform root => parent == null ? this : parent.root;

        // Keeps the world position and rotation, as Unity's SetParent does by default.
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }
    }
}
