// Stand-in only (not a Unity API): scenes, prefabs and resources in their plainest form.
//   <ResourcesFolder>/Scenes.json  { "<SceneName>": [ <object>, ... ], ... }  (the first is the first scene)
//   <ResourcesFolder>/Prefabs.json { "<prefab name or path>": <object>, ... }
//   <object> = { "name": "...", "components": ["TypeName", ...], "children": [ <object>, ... ],
//                "active": true, "tag": "...", "fields": { "Type.field": value } }   (all but name optional;
//                fields: values the editor would have set on a component of the object; a reference, or an
//                array of them, is given by object name, looked up in the tree when it is wired, else a prefab;
//                "Type.field.member" sets a member of a [Serializable] class, "Type.list.0.member" of a list's element)
// Component types are found by full or simple name (Engine.FindType). When a scene or a prefab is
// made, each null serialized field of the game's scripts (public or [SerializeField], not
// [HideInInspector]; the stand-ins' own fields are left alone) of a GameObject or Component type
// gets an object of its own, one that no other field of the game's scripts holds: the scene's
// (prefab's) object named like the field, in the script's own subtree first; else (after all the
// named ones) a component of that type on the script's own object; else a new child named after the
// field carrying that type, itself filled the same way. A null serialized array, list or
// [Serializable] class gets an empty one, as Unity's serializer makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        static JObject s_scenesJson, s_prefabsJson;
        static readonly List<(GameObject owner, object target, FieldInfo field, JToken value)> s_refs = new List<(GameObject, object, FieldInfo, JToken)>();
        static FieldInfo FindField(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }
        static Dictionary<string, string> s_files;
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> s_pendingLoads = new List<(string, LoadSceneMode, AsyncOperation)>();

        static void ClearResourceCaches()
        {
            s_scenesJson = s_prefabsJson = null;
            s_files = null;
            foreach (var p in s_prefabs.Values) MarkDestroyed(p);
            s_prefabs.Clear();
            s_assets.Clear();
        }
        static JObject ReadJson(string file)
        {
            string path = Path.Combine(ResourcesFolder, file);
            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }
        static JObject ScenesJson { get { return s_scenesJson ?? (s_scenesJson = ReadJson("Scenes.json")); } }
        static JObject PrefabsJson { get { return s_prefabsJson ?? (s_prefabsJson = ReadJson("Prefabs.json")); } }

        internal static string SceneName(int buildIndex)
        {
            int i = 0;
            foreach (var p in ScenesJson.Properties()) if (i++ == buildIndex) return p.Name;
            return null;
        }

        // SceneManager.LoadScene(Async): done at the end of the frame.
        internal static void RequestLoad(string name, LoadSceneMode mode, AsyncOperation op)
        {
            if (ScenesJson[name] == null)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it is not in Scenes.json");
                return;
            }
            s_pendingLoads.Add((name, mode, op));
        }
        static void ProcessSceneLoads()
        {
            foreach (var load in s_pendingLoads.ToArray())
            {
                s_pendingLoads.Remove(load);
                LoadSceneNow(load.name, load.mode, null);
                if (load.op != null) { try { load.op.Finish(); } catch (Exception ex) { Debug.LogException(ex); } }
            }
        }

        // Objects are made and wired inactive, put in the scene, `beforeAwake` runs, then the whole
        // scene wakes (Awake/OnEnable), sceneLoaded is raised; Start comes before the first Update.
        static void LoadSceneNow(string name, LoadSceneMode mode, Action beforeAwake)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var old in s_scenes.ToArray()) UnloadScene(old);
            var roots = new List<GameObject>();
            if (ScenesJson[name] is JArray objects)
                foreach (var o in objects) roots.Add(Build(o, null));
            Wire(roots);
            var scene = new SceneData { name = name, isLoaded = true };
            s_scenes.Add(scene);
            if (mode == LoadSceneMode.Single || s_activeScene == null) SetActiveScene(scene);
            foreach (var r in roots) { r.m_scene = scene; scene.roots.Add(r); }
            beforeAwake?.Invoke();
            foreach (var r in roots) if (!r.m_destroyed) ActivateTree(r);
            SceneManager.RaiseLoaded(scene, mode);
        }

        internal static void UnloadScene(SceneData scene)
        {
            if (!scene.isLoaded || scene == s_ddolScene) return;
            foreach (var r in scene.roots.ToArray()) DestroyNow(r);
            scene.isLoaded = false;
            s_scenes.Remove(scene);
            if (s_activeScene == scene)
            {
                s_activeScene = null;
                if (s_scenes.Count > 0) SetActiveScene(s_scenes[0]);
            }
            SceneManager.RaiseUnloaded(scene);
        }

        internal static void SetActiveScene(SceneData scene)
        {
            if (s_activeScene == scene) return;
            var previous = s_activeScene;
            s_activeScene = scene;
            SceneManager.RaiseActiveChanged(previous, scene);
        }

        // A detached (scene-less, so asleep) object tree from its JSON form.
        static GameObject Build(JToken o, Transform parent)
        {
            var go = new GameObject((string)o["name"] ?? "GameObject", (SceneData)null);
            if (parent != null) { go.m_transform.m_parent = parent; parent.m_children.Add(go.m_transform); }
            if (o["active"] != null) go.m_activeSelf = (bool)o["active"];
            if (o["tag"] != null) go.tag = (string)o["tag"];
            if (o["components"] is JArray comps)
                foreach (var c in comps)
                {
                    var type = FindType((string)c);
                    if (type == null || !typeof(Component).IsAssignableFrom(type)) Debug.LogError("Unknown component type '" + c + "' on '" + go.name + "'");
                    else if (type != typeof(Transform) && go.GetComponent(type) == null) AddComponent(go, type);
                }
            if (o["fields"] is JObject fields)
                foreach (var p in fields.Properties())
                {
                    // "Type.field", "Type.field.member" (a member of a serializable class field) or
                    // "Type.list.0.member" (a member of a list's element, by its index).
                    var path = p.Name.Split('.');
                    object target = go.GetComponent(FindType(path[0]));
                    FieldInfo f = null;
                    for (int i = 1; target != null && i < path.Length; i++)
                    {
                        if (f != null)
                        {
                            var inner = f.GetValue(target) ?? Activator.CreateInstance(f.FieldType);
                            f.SetValue(target, inner);
                            target = inner;
                        }
                        if (target is System.Collections.IList list && int.TryParse(path[i], out int n)) { target = list[n]; f = null; continue; }
                        f = FindField(target.GetType(), path[i]);
                        if (f == null) target = null;
                    }
                    if (target == null) Debug.LogError("No field '" + p.Name + "' on '" + go.name + "'");
                    else if (typeof(Object).IsAssignableFrom(f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType)) s_refs.Add((go, target, f, p.Value));
                    else f.SetValue(target, p.Value.ToObject(f.FieldType));
                }
            if (o["children"] is JArray children)
                foreach (var c in children) Build(c, go.m_transform);
            return go;
        }

        // The editor's wiring, done plainly (see the header).
        static void Wire(List<GameObject> roots)
        {
            var objects = new List<GameObject>();
            foreach (var r in roots) AddTree(r, objects);
            var held = new HashSet<Object>();   // the objects handed to a field
            foreach (var r in s_refs.ToArray())
            {
                if (!objects.Contains(r.owner)) continue;
                s_refs.Remove(r);
                var type = r.field.FieldType.IsArray ? r.field.FieldType.GetElementType() : r.field.FieldType;
                var names = r.value is JArray a ? a.Values<string>().ToArray() : new[] { (string)r.value };
                var found = Array.CreateInstance(type, names.Length);
                for (int i = 0; i < names.Length; i++)
                {
                    var go = objects.Find(x => x.name == names[i]) ?? Prefab(names[i]);
                    if (go == null) Debug.LogError("No object '" + names[i] + "' for " + r.field.Name);
                    else found.SetValue(type == typeof(GameObject) ? go : (object)go.GetComponent(type), i);
                }
                foreach (Object o in found) if (o != null && r.field.DeclaringType.Assembly != typeof(Engine).Assembly) held.Add(o);
                r.field.SetValue(r.target, r.field.FieldType.IsArray ? found : found.GetValue(0));
            }
            var queue = new List<Component>();
            foreach (var go in objects) queue.AddRange(go.m_components);
            // Two passes: first the fields that find an object named like them, then the rest.
            for (int pass = 0; pass < 2; pass++)
            for (int i = 0; i < queue.Count; i++)
            {
                var comp = queue[i];
                foreach (var f in SerializedFields(comp.GetType()))
                {
                    var ft = f.FieldType;
                    if (f.DeclaringType.Assembly == typeof(Engine).Assembly || f.IsDefined(typeof(HideInInspector), true)) continue;
                    // As Unity's serializer does: a serialized array, list or [Serializable] class is never null.
                    if (f.GetValue(comp) == null && (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        || (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft != typeof(string) && ft.GetConstructor(Type.EmptyTypes) != null)))
                        f.SetValue(comp, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                    if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
                    if (f.GetValue(comp) is Object current && current != null) continue;
                    Object value = null;
                    // Each field its own object: one named like the field that no other field holds, in the
                    // component's own subtree first, then in the scene.
                    var own = new List<GameObject>();
                    AddTree(comp.m_gameObject, own);
                    foreach (var go in own.Concat(objects))
                        if (SameName(go.name, f.Name) && (value = ft == typeof(GameObject) ? (Object)go : go.GetComponent(ft)) != null && value != comp && !held.Contains(value)) break;
                        else value = null;
                    if (pass == 0 && value == null) continue;
                    // Else one of its type on the component's own object that no other field holds, else a new child.
                    if (value == null && ft != typeof(GameObject) && ft != typeof(Transform))
                        value = comp.m_gameObject.m_components.Find(c => c != comp && ft.IsInstanceOfType(c) && !held.Contains(c));
                    if (value == null && !ft.IsAbstract)
                    {
                        var child = new GameObject(f.Name, (SceneData)null);
                        child.m_transform.m_parent = comp.m_gameObject.m_transform;
                        comp.m_gameObject.m_transform.m_children.Add(child.m_transform);
                        objects.Add(child);
                        if (ft == typeof(GameObject)) value = child;
                        else if (ft == typeof(Transform)) value = child.m_transform;
                        else { value = AddComponent(child, ft); queue.AddRange(child.m_components); }
                    }
                    if (value != null) { f.SetValue(comp, value); held.Add(value); }
                }
            }
        }
        static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var c in go.m_transform.m_children) AddTree(c.m_gameObject, list);
        }
        static bool SameName(string objectName, string fieldName)
        {
            return Plain(objectName) == Plain(fieldName.StartsWith("m_") ? fieldName.Substring(2) : fieldName);
        }
        static string Plain(string s) { return s.Replace("_", "").Replace(" ", "").Replace("@", "").ToLowerInvariant(); }

        // Resources.Load: a prefab of Prefabs.json, a file as TextAsset, or a blank placeholder.
        internal static Object LoadResource(string path, Type type)
        {
            if (path == null) return null;
            string key = type.FullName + "|" + path.ToLowerInvariant();
            if (s_assets.TryGetValue(key, out var cached) && cached) return cached;
            Object result = null;
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = Prefab(path);
                if (prefab != null) result = type == typeof(Object) || type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
                else if (type != typeof(Object)) Debug.LogWarning("Resources.Load: no prefab '" + path + "' in Prefabs.json");
            }
            if (result == null && (type == typeof(Object) || typeof(TextAsset).IsAssignableFrom(type)))
            {
                if (Files().TryGetValue(path.ToLowerInvariant(), out string file)) result = new TextAsset(File.ReadAllBytes(file), last);
            }
            else if (result == null && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
                result = Placeholder(type, last);
            if (result != null) s_assets[key] = result;
            return result;
        }

        // Every file under ResourcesFolder by its path without the last extension, lower case.
        static Dictionary<string, string> Files()
        {
            if (s_files != null) return s_files;
            s_files = new Dictionary<string, string>();
            if (Directory.Exists(ResourcesFolder))
                foreach (var f in Directory.GetFiles(ResourcesFolder, "*", SearchOption.AllDirectories))
                {
                    string rel = Path.GetRelativePath(ResourcesFolder, f).Replace('\\', '/');
                    int dot = rel.LastIndexOf('.');
                    if (dot > rel.LastIndexOf('/')) rel = rel.Substring(0, dot);
                    s_files.TryAdd(rel.ToLowerInvariant(), f);
                }
            return s_files;
        }

        // The prefab template (asleep, in no scene) for a path: by the full path, then by its last segment.
        static GameObject Prefab(string path)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            JToken o = null; string key = null;
            foreach (var k in new[] { path, last })
                if (PrefabsJson[k] != null) { o = PrefabsJson[k]; key = k; break; }
            if (o == null)
                foreach (var p in PrefabsJson.Properties())
                    if (string.Equals(p.Name.Substring(p.Name.LastIndexOf('/') + 1), last, StringComparison.OrdinalIgnoreCase)) { o = p.Value; key = p.Name; break; }
            if (o == null) return null;
            if (s_prefabs.TryGetValue(key, out var prefab)) return prefab;
            prefab = Build(o, null);
            if (o["name"] == null) prefab.name = last;
            Wire(new List<GameObject> { prefab });
            return s_prefabs[key] = prefab;
        }

        // A blank asset of the asked type with the given name (images, sounds, materials, fonts, ...).
        internal static Object Placeholder(Type type, string name)
        {
            Object o;
            if (type == typeof(Object) || typeof(Component).IsAssignableFrom(type)) return null;
            if (type == typeof(GameObject)) o = new GameObject(name, (SceneData)null);
            else if (type.IsAssignableFrom(typeof(Texture2D))) o = new Texture2D(2, 2);
            else if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }
}
