// Stand-in for the Unity engine's Resources: reads <Engine.ResourcesFolder>/<path>.<ext> as
// TextAsset, builds prefabs from <Engine.ResourcesFolder>/Prefabs.json, and hands out blank
// placeholder images, sounds, materials, fonts and other assets by name (never null).
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance) { return Engine.LoadResource(path, systemTypeInstance); }
        public static T Load<T>(string path) where T : Object { return (T)Engine.LoadResource(path, typeof(T)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var req = new ResourceRequest { m_asset = Engine.LoadResource(path, type) };
            Engine.CompleteNextFrame(req, null);
            return req;
        }
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            Engine.CompleteNextFrame(op, null);
            return op;
        }
    }
}
