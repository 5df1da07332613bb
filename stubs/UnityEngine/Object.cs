// Stand-in for the Unity engine (a host, not rebuilt): objects, components and transforms with only
// the members that this project's scripts, its example and its tests call. No rendering, no editor.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public Object()
        {
            Host.objects.Add(this);
        }

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // Fake null: a destroyed object compares equal to null and converts to false.
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = a, aliveB = b;
            return aliveA && aliveB ? ReferenceEquals(a, b) : aliveA == aliveB;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Equality is by reference only, so a destroyed object is not Equals to null here; Unity's
        /// override compares as == does, where it would be.
        /// </summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Host.Clone(original, parent, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Host.Clone(original, null, position, rotation);
        }

        /// <summary>Destroys the object at the end of the frame, or t seconds later.</summary>
        public static void Destroy(Object obj, float t = 0)
        {
            Host.pending.Add((obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            Host.DestroyNow(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)Host.objects.FirstOrDefault(o => o is T && (!(o is Component c) || c.gameObject.activeInHierarchy));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = (Transform)Attach(typeof(Transform));
            foreach (var type in types)
                AddComponent(type);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Awake runs on the objects of its hierarchy that this makes active.</summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            Host.Wake(this);
        }

        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Exists(required.type.IsInstanceOfType))
                    AddComponent(required.type);
            var component = Attach(type);
            Host.Wake(this);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>The object first, then its active children, depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            // The object's own component is returned even when the object is inactive; Unity
            // returns components only from active objects.
            var found = GetComponent<T>();
            foreach (var child in transform.children)
                if (found == null && child.gameObject.activeSelf)
                    found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public void SendMessage(string methodName)
        {
            foreach (var component in gameObject.components.ToArray())
                Host.Send(component, methodName);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // The new instance gets no Awake or OnEnable here, unlike Unity's CreateInstance.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public static class Resources
    {
        /// <summary>Every live object of that type: scene objects and loaded assets.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Host.objects.OfType<T>().ToArray();
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            // Only the world position is restored; Unity also keeps world rotation and scale when
            // worldPositionStays is true.
            if (worldPositionStays)
                position = world;
        }

        public Vector3 position
        {
            get { return parentTransform ? parentTransform.TransformPoint(localPosition) : localPosition; }
            set { localPosition = parentTransform ? parentTransform.InverseTransformPoint(value) : value; }
        }

        internal Quaternion rotation
        {
            get { return parentTransform ? parentTransform.rotation * localRotation : localRotation; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            var local = localRotation * Vector3.Scale(localScale, point) + localPosition;
            return parentTransform ? parentTransform.TransformPoint(local) : local;
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parentTransform)
                point = parentTransform.InverseTransformPoint(point);
            var local = Quaternion.Inverse(localRotation) * (point - localPosition);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        /// <summary>Turns the forward axis toward the target, keeping the world's up.</summary>
        public void LookAt(Transform target)
        {
            var d = (target.position - position).normalized;
            var world = Quaternion.Euler(new Vector3((float)(-Math.Asin(d.y) * 180 / Math.PI), (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI), 0));
            localRotation = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * world : world;
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }
    }
}
