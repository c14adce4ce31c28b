// Stand-in only (not a Unity API): the engine's object model behind GameObject/Component —
// AddComponent, activation with Awake/OnEnable/OnDisable, reparenting, Destroy, DontDestroyOnLoad,
// Instantiate (clone with references re-pointed) and FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static readonly List<SceneData> s_scenes = new List<SceneData>();
        static SceneData s_activeScene, s_ddolScene;
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float time)> s_destroyQueue = new List<(Object, float)>();
        static readonly HashSet<Object> s_dying = new HashSet<Object>();

        // Objects made outside any loaded scene (a test without Boot) go into an "Untitled" one.
        internal static SceneData ActiveSceneData
        {
            get
            {
                if (s_activeScene == null)
                {
                    s_activeScene = new SceneData { name = "Untitled", isLoaded = true };
                    s_scenes.Add(s_activeScene);
                }
                return s_activeScene;
            }
        }
        static SceneData SceneOf(GameObject go) { return go.m_transform.root.m_gameObject.m_scene; }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.m_destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1 })
                    if (req != null && go.GetComponent(req) == null && !req.IsAbstract) AddComponent(go, req);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (c is Behaviour b && go.activeInHierarchy) Activate(b);
            return c;
        }
        static void Attach(GameObject go, Component c)
        {
            c.m_gameObject = go;
            go.m_components.Add(c);
            // Unity makes every serialized UnityEvent field; it is never null in a component.
            foreach (var f in SerializedFields(c.GetType()))
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null && !f.FieldType.IsAbstract)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType, true));
            if (c is MonoBehaviour mb) s_behaviours.Add(mb);
        }

        // Awake (once) and OnEnable for a behaviour whose object is active.
        static void Activate(Behaviour b)
        {
            var go = b.m_gameObject;
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                CallMessage(b, "Awake");
            }
            if (b.m_enabled && !b.m_onEnabled && !b.m_destroyed && go.activeInHierarchy)
            {
                b.m_onEnabled = true;
                CallMessage(b, "OnEnable");
            }
        }
        internal static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is Behaviour b && !b.m_destroyed) Activate(b);
            }
            foreach (var child in go.m_transform.m_children.ToArray()) ActivateTree(child.m_gameObject);
        }
        static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is Behaviour b)) continue;
                if (b.m_onEnabled)
                {
                    b.m_onEnabled = false;
                    CallMessage(b, "OnDisable");
                }
                if (b is MonoBehaviour mb) StopCoroutines(mb, _ => true);
            }
            foreach (var child in go.m_transform.m_children.ToArray()) DeactivateTree(child.m_gameObject);
        }
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) ActivateTree(go); else DeactivateTree(go);
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_destroyed || b.m_gameObject == null || !b.m_gameObject.activeInHierarchy) return;
            if (b.m_enabled) Activate(b);
            else if (b.m_onEnabled)
            {
                b.m_onEnabled = false;
                CallMessage(b, "OnDisable");
            }
        }

        internal static void Reparent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (parent == t.m_parent) return;
            if (parent != null && parent.IsChildOf(t))
            {
                Debug.LogError("Cannot make a GameObject a child of itself or of its own child.");
                return;
            }
            var go = t.m_gameObject;
            bool was = go.activeInHierarchy;
            var pos = t.position; var rot = t.rotation; var scale = t.lossyScale;
            var scene = SceneOf(go);
            if (t.m_parent != null) t.m_parent.m_children.Remove(t);
            else scene?.roots.Remove(go);
            go.m_scene = null;
            t.m_parent = parent;
            if (parent != null) parent.m_children.Add(t);
            else if (scene != null) { go.m_scene = scene; scene.roots.Add(go); }
            if (worldPositionStays)
            {
                t.position = pos;
                t.rotation = rot;
                var ps = parent != null ? parent.lossyScale : Vector3.one;
                t.m_localScale = new Vector3(ps.x != 0 ? scale.x / ps.x : 0, ps.y != 0 ? scale.y / ps.y : 0, ps.z != 0 ? scale.z / ps.z : 0);
            }
            ActiveChanged(go, was);
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj is null || obj.m_destroyed) return;
            s_destroyQueue.Add((obj, Time.time + t));
        }
        static void ProcessDestroyQueue()
        {
            var due = s_destroyQueue.FindAll(e => e.time <= Time.time + 1e-4f);
            s_destroyQueue.RemoveAll(e => e.time <= Time.time + 1e-4f);
            foreach (var e in due) DestroyNow(e.obj);
        }

        // OnDisable, then OnDestroy (for behaviours that woke), then the object counts as null.
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_destroyed || !s_dying.Add(obj)) return;
            try
            {
                if (obj is GameObject go)
                {
                    if (go.activeInHierarchy) DeactivateTree(go);
                    SendDestroy(go);
                    var t = go.m_transform;
                    if (t.m_parent != null) t.m_parent.m_children.Remove(t);
                    else go.m_scene?.roots.Remove(go);
                    MarkDestroyed(go);
                }
                else if (obj is Transform tr)
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject '" + tr.name + "' instead.");
                else if (obj is Component c)
                {
                    if (c is Behaviour b)
                    {
                        if (b.m_onEnabled) { b.m_onEnabled = false; CallMessage(b, "OnDisable"); }
                        if (b.m_awoken) CallMessage(b, "OnDestroy");
                    }
                    c.m_gameObject?.m_components.Remove(c);
                    MarkComponentDestroyed(c);
                }
                else obj.m_destroyed = true;
            }
            finally { s_dying.Remove(obj); }
        }
        static void SendDestroy(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
                if (c is Behaviour b && b.m_awoken && !b.m_destroyed) CallMessage(b, "OnDestroy");
            foreach (var child in go.m_transform.m_children.ToArray()) SendDestroy(child.m_gameObject);
        }
        static void MarkDestroyed(GameObject go)
        {
            foreach (var child in go.m_transform.m_children.ToArray()) MarkDestroyed(child.m_gameObject);
            foreach (var c in go.m_components.ToArray()) MarkComponentDestroyed(c);
            go.m_destroyed = true;
        }
        static void MarkComponentDestroyed(Component c)
        {
            c.m_destroyed = true;
            if (c is MonoBehaviour mb)
            {
                s_behaviours.Remove(mb);
                StopCoroutines(mb, _ => true);
                CancelInvoke(mb, null);
            }
        }

        internal static void DontDestroy(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.m_gameObject;
            if (go == null) return;
            go = go.m_transform.root.m_gameObject;
            if (go.m_scene == null) return;
            if (s_ddolScene == null) s_ddolScene = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
            if (go.m_scene == s_ddolScene) return;
            go.m_scene.roots.Remove(go);
            go.m_scene = s_ddolScene;
            s_ddolScene.roots.Add(go);
        }

        // Active objects (and their components) of every loaded scene, in hierarchy order.
        internal static List<Object> FindAll(Type type)
        {
            var list = new List<Object>();
            foreach (var root in AllRoots()) Collect(root, type, list);
            return list;
        }
        static void Collect(GameObject go, Type type, List<Object> list)
        {
            if (go.m_destroyed || !go.activeInHierarchy) return;
            if (type.IsInstanceOfType(go)) list.Add(go);
            foreach (var c in go.m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
            foreach (var child in go.m_transform.m_children) Collect(child.m_gameObject, type, list);
        }

        // Instantiate: a GameObject (or a component's GameObject) is cloned with its whole tree;
        // fields are copied and references into the tree re-pointed to the clones. Other objects
        // (materials, scriptable objects, ...) are copied member by member.
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original.m_destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.m_gameObject;
            if (srcGo == null)
            {
                // A shallow copy, so lists and arrays stay shared with the original, whereas
                // Unity's Instantiate gives the copy its own serialized data.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.m_id = Object.NextId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            var t = clone.m_transform;
            if (parent != null)
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
            }
            else
            {
                clone.m_scene = ActiveSceneData;
                clone.m_scene.roots.Add(clone);
            }
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            ActivateTree(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, (SceneData)null) { tag = src.tag, layer = src.layer };
            go.m_activeSelf = src.m_activeSelf;
            map[src] = go;
            var st = src.m_transform; var t = go.m_transform;
            map[st] = t;
            t.m_localPosition = st.m_localPosition; t.m_localRotation = st.m_localRotation; t.m_localScale = st.m_localScale;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, nc);
                if (c is Behaviour b) ((Behaviour)nc).m_enabled = b.m_enabled;
                map[c] = nc;
            }
            foreach (var child in st.m_children)
            {
                var cc = CloneTree(child.m_gameObject, map);
                cc.m_transform.m_parent = t;
                t.m_children.Add(cc.m_transform);
            }
            return go;
        }

        // Instance fields of the component's own classes (the engine's bases excluded). Serialized
        // lists and arrays are copied element by element; a private reference field that the
        // constructor already filled keeps its own object, so clones never share such state.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (var f in CopyableFields(src.GetType()))
            {
                object v = f.GetValue(src);
                bool serialized = IsSerialized(f);
                // UnityEvent fields keep the clone's new empty event, while Unity's Instantiate
                // copies their persistent listeners. Non-serialized value and string fields are
                // copied too, where Unity leaves non-serialized fields at their initial values.
                if (v is Object o) v = map.TryGetValue(o, out var m) ? m : o;
                else if (v is UnityEventBase) continue;
                else if (serialized && v is IList list && (v is Array || f.FieldType.IsGenericType)) v = CopyList(list, f.FieldType, map);
                else if (!serialized && v != null && !(v is string) && !f.FieldType.IsValueType && f.GetValue(dst) != null) continue;
                f.SetValue(dst, v);
            }
        }
        static object CopyList(IList list, Type type, Dictionary<Object, Object> map)
        {
            IList copy = type.IsArray ? Array.CreateInstance(type.GetElementType(), list.Count) : (IList)Activator.CreateInstance(list.GetType());
            for (int i = 0; i < list.Count; i++)
            {
                object e = list[i];
                if (e is Object o && map.TryGetValue(o, out var m)) e = m;
                if (type.IsArray) copy[i] = e; else copy.Add(e);
            }
            return copy;
        }

        static readonly Dictionary<Type, FieldInfo[]> s_copyFields = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] CopyableFields(Type type)
        {
            if (s_copyFields.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    list.Add(f);
            return s_copyFields[type] = list.ToArray();
        }
        internal static bool IsSerialized(FieldInfo f)
        {
            // The field's type is not checked, so a public Dictionary or delegate field counts as
            // serialized here, though Unity does not serialize either.
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }
        static readonly Dictionary<Type, FieldInfo[]> s_serializedFields = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] SerializedFields(Type type)
        {
            if (s_serializedFields.TryGetValue(type, out var fs)) return fs;
            return s_serializedFields[type] = Array.FindAll(CopyableFields(type), IsSerialized);
        }
    }
}
