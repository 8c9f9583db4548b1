// Stand-in for the Unity engine, which can't run here: its objects, components, transforms,
// resources and layers.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        bool destroyed;

        public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

        /// <summary>
        /// Frees the object; from then on it tests false. Null is let be.
        /// </summary>
        public static void Destroy(Object obj) { if ((object)obj != null) obj.destroyed = true; }

        /// <summary>
        /// Clones a GameObject with its components and children, at the original's place.
        /// </summary>
        public static Object Instantiate(Object original) { return Clone((GameObject)original, null); }

        static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(parent ? original.name : original.name + "(Clone)");
            copy.transform.parent = parent;
            copy.layer = original.layer;
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components)
            {
                if (!(component is Transform))
                {
                    copy.Attach(component.Clone());
                }
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, copy.transform);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool active = true;
        public int layer;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value) { active = value; }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T)
                {
                    return (T)component;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>
        /// The components of this object and then of its children, depth first, on active objects only.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found) where T : Component
        {
            if (!active)
            {
                return;
            }
            foreach (Component component in components)
            {
                if (component is T)
                {
                    found.Add((T)component);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found);
            }
        }

        /// <summary>
        /// The first active object of that name.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Only exact names match here, while Unity also takes a path containing '/' and walks
            // the hierarchy by it.
            return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, started;

        public Transform transform { get { return gameObject.transform; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }

        internal Component Clone()
        {
            // MemberwiseClone copies fields shallowly, so a list or array field is shared with the
            // original and a reference to one of the original's objects still points there;
            // Unity's Instantiate copies serialized fields and repoints references within the
            // cloned hierarchy at the clones.
            Component copy = (Component)MemberwiseClone();
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the routine to its first yield; the frame step goes on with it.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = new Quaternion(0, 0, 0, 1);
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// Setting the parent keeps the world position and rotation, as Unity does.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            // World position and rotation are kept but localScale is left as it was, unlike
            // Unity's parent setter, which also adjusts localScale to keep the world scale.
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                if (parentTransform)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value)
                {
                    value.children.Add(this);
                }
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 position
        {
            // The parent's scale is not applied to localPosition here, unlike Unity, where a
            // parent scaled by 2 doubles the child's offset from it.
            get { return parent ? parent.position + parent.rotation * localPosition : localPosition; }
            set { localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value; }
        }

        public Quaternion rotation
        {
            get { return parent ? parent.rotation * localRotation : localRotation; }
            set { localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }

        public Transform GetChild(int index) { return children[index]; }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }
    }

    public static class Resources
    {
        /// <summary>
        /// What the host has registered, by name, in place of the game's resource folder.
        /// </summary>
        public static Dictionary<string, Object> registered = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object found;
            registered.TryGetValue(path, out found);
            return found;
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// The layer names, by number, that the host registers in place of the game's settings.
        /// </summary>
        public static string[] names = new string[32];

        public static int NameToLayer(string layerName) { return System.Array.IndexOf(names, layerName); }
    }
}
