/*
 * Reference-counts one asset loaded by path from Resources. Each successful Load adds a reference.
 * Unload drops one, and Unity releases the asset when the count reaches zero. ForceUnload drops
 * the asset regardless of the count.
 */
using System.IO;
using UnityEngine;

namespace DorroNo
{
    public class ResourceCache
    {
        public ResourceCache(string path)
        {
            m_path = path;
            m_name = Path.GetFileName(path);
            m_refCount = 0;
        }


        public int GetRefCount()
        {
            return m_refCount;
        }

        public Object Load(System.Type type)
        {
            if (m_asset == null)
            {
                // The asset is loaded once and reused. A type that differs from the first
                // successful load still returns the cached asset.
                m_asset = Resources.Load(m_path, type);
                if (m_asset == null)
                {
                    Log.Warning("[{0}] Load failed, {1}", type != null ? type.Name : string.Empty, m_path);
                }
            }

            // A failed load leaves the count unchanged, so the caller must not call Unload for it.
            if (m_asset != null)
            {
                ++m_refCount;
            }

            return m_asset;
        }

        public void ForceUnload()
        {
            if (m_asset != null)
            {
                m_refCount = 0;
                if (m_asset is GameObject) { }
                else
                {
                    Resources.UnloadAsset(m_asset);
                }
                m_asset = null;
            }
        }

        public bool Unload()
        {
            // Extra Unload calls stop at zero and return false.
            if (m_refCount <= 0)
            {
                return false;
            }

            --m_refCount;

            // After two Loads the count is 2. The first Unload returns false, and the second
            // releases the asset and returns true. GameObjects are only dropped, not passed to
            // Resources.UnloadAsset.
            if (m_refCount == 0 && m_asset != null)
            {
                if (m_asset is GameObject) { }
                else
                {
                    Resources.UnloadAsset(m_asset);
                }
                m_asset = null;
                return true;
            }
            return false;
        }

        private Object m_asset;
        private int m_refCount;
        private string m_path;
        private string m_name;
    }
}
