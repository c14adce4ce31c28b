// Stand-in for the Unity engine's WWW, AssetBundle and Caching. Requests never leave the machine:
// file:// urls read the local file, other urls go to UnityWebRequest.LocalHost (see Networking).
using System;
using System.IO;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest m_request;
        readonly AsyncOperation m_op;
        readonly bool m_bundle;
        AssetBundle m_assetBundle;

        public WWW(string url) : this(url, false) { }
        WWW(string url, bool bundle)
        {
            m_bundle = bundle;
            m_request = UnityWebRequest.Get(url);
            m_op = m_request.Send();
        }
        /// <summary>
        /// The version is ignored, so every call downloads again; Unity reuses a cached bundle of
        /// the same version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, true); }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }

        public override bool keepWaiting { get { return !m_op.isDone; } }
        public string url { get { return m_request.url; } }
        public string error { get { return !m_op.isDone ? null : m_request.error ?? (m_request.responseCode >= 400 ? m_request.responseCode + " Error" : null); } }
        public byte[] bytes { get { return m_request.downloadHandler.data ?? new byte[0]; } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; } }
        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
        public AssetBundle assetBundle
        {
            get { return m_assetBundle ?? (m_assetBundle = m_bundle && error == null ? new AssetBundle { name = Path.GetFileName(url) } : null); }
        }
        public void Dispose() { }
    }

    // A bundle holds no packed assets headless: each asset asked for is a blank placeholder.
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null; }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type) { return Engine.Placeholder(type, Path.GetFileNameWithoutExtension(name)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var req = new AssetBundleRequest { m_asset = LoadAsset(name, type) };
            Engine.CompleteNextFrame(req, null);
            return req;
        }
        public string[] GetAllAssetNames() { return new string[0]; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class AssetBundleRequest : ResourceRequest { }

    public static class Caching
    {
        public static bool ready { get { return true; } }
    }
}
