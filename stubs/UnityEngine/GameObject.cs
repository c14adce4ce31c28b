// Stand-in for the Unity engine's GameObject: a named node with a Transform, components, tag, layer
// and active state; new objects go into the active scene.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal SceneData m_scene;          // set on root objects only; null = detached (prefab template)

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, (Type[])null) { }
        public GameObject(string name, params Type[] components) : this(name, Engine.ActiveSceneData)
        {
            if (components != null)
                foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            m_scene = scene;
            if (scene != null) scene.roots.Add(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public Scene scene { get { return new Scene(m_transform.root.gameObject.m_scene); } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_activeSelf || m_destroyed) return false;
                var p = m_transform.m_parent;
                return p != null ? p.m_gameObject.activeInHierarchy : (m_scene != null && m_scene.isLoaded);
            }
        }

        // Active by its own and its parents' flags; the same as activeInHierarchy in a loaded scene,
        // and what the component queries use on prefab templates (which are in no scene).
        internal bool ActiveChain
        {
            get
            {
                for (var t = m_transform; t != null; t = t.m_parent)
                    if (!t.m_gameObject.m_activeSelf) return false;
                return !m_destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return Collect<T>(false, true, false); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { var a = Collect<T>(true, includeInactive, true); return a.Length > 0 ? a[0] : default(T); }
        public T[] GetComponentsInChildren<T>() { return Collect<T>(true, false, false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, includeInactive, false); }
        public T GetComponentInParent<T>()
        {
            for (var t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.m_gameObject.ActiveChain) continue;
                var c = t.m_gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        T[] Collect<T>(bool children, bool includeInactive, bool firstOnly)
        {
            var list = new List<T>();
            Collect(this, children, includeInactive, firstOnly, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool children, bool includeInactive, bool firstOnly, List<T> list)
        {
            if (!includeInactive && !go.ActiveChain) return;
            foreach (var c in go.m_components)
            {
                if (!c.m_destroyed && c is T tc) { list.Add(tc); if (firstOnly) return; }
            }
            if (!children) return;
            foreach (var child in go.m_transform.m_children)
            {
                Collect(child.m_gameObject, true, includeInactive, firstOnly, list);
                if (firstOnly && list.Count > 0) return;
            }
        }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, true, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Engine.SendMessageUpwards(this, methodName, value, options); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.BroadcastMessage(this, methodName, null, options); }

        public static GameObject Find(string name)
        {
            // A path "a/b" is looked up from the roots; a plain name anywhere. Active objects only.
            foreach (var root in Engine.AllRoots())
            {
                if (!root.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                    if (root.name != parts[0]) continue;
                    var t = parts.Length > 1 ? root.m_transform.Find(parts[1]) : root.m_transform;
                    if (t != null && t.m_gameObject.activeInHierarchy) return t.m_gameObject;
                }
                else
                {
                    var found = FindActive(root, name);
                    if (found != null) return found;
                }
            }
            return null;
        }
        static GameObject FindActive(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == name) return go;
            foreach (var c in go.m_transform.m_children)
            {
                var f = FindActive(c.m_gameObject, name);
                if (f != null) return f;
            }
            return null;
        }
        /// <summary>
        /// An undefined tag gives null in this stub, unlike Unity, which throws a UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            var all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var o in Engine.FindAll(typeof(GameObject)))
                if (((GameObject)o).tag == tag) list.Add((GameObject)o);
            return list.ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
