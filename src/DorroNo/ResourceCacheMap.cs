/*
 * Caches ResourceCache objects under the file name used for lookup. A reverse map from each loaded
 * asset back to that name lets Unload find the entry.
 */
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace DorroNo
{
	public class ResourceCacheMap
	{
		private Dictionary<string, ResourceCache> m_cache = new Dictionary<string, ResourceCache>();
		private Dictionary<Object, string> m_relativeKey = new Dictionary<Object, string>();

		public ResourceCacheMap()
		{
		}

		public int Count
		{
			get { return m_cache.Count; }
		}

		public void Clear()
		{
			foreach (KeyValuePair<string, ResourceCache> elem in m_cache)
			{
				ResourceCache cache = elem.Value;
				cache.ForceUnload();
			}

			m_cache.Clear();
			m_relativeKey.Clear();

			// Called last, once this map no longer holds any of the caches.
			UnityEngine.Resources.UnloadUnusedAssets();
		}

		public bool Contains(Object asset)
		{
			return m_relativeKey.ContainsKey(asset);
		}

		public bool Contains(string key)
		{
			return m_cache.ContainsKey(key);
		}

		public T Load<T>(string fname) where T : Object
		{
			string path = PathEx.Lookup(fname);
			if (path == null)
			{
				Log.Warning("File path not found, '{0}'", fname);
				return null;
			}

			if (m_cache.ContainsKey(fname))
			{
				ResourceCache cache = m_cache[fname];
				return cache.Load(typeof(T)) as T;
			}
			else
			{
				ResourceCache cache = new ResourceCache(path);

				T asset = cache.Load(typeof(T)) as T;
				// An entry is only added after its first load returns a non-null asset of type T.
				if (asset != null)
				{
					m_cache.Add(fname, cache);
					m_relativeKey.Add(asset, fname);
					return asset;
				}
			}

			return null;
		}

		public bool Unload(Object asset)
		{
			if (m_relativeKey.ContainsKey(asset))
			{
				string key = m_relativeKey[asset];
				ResourceCache cache = m_cache[key];

				if (cache.Unload())
				{
					// Both map entries are dropped only once the cache's reference count reaches
					// zero, but true is returned whenever cache.Unload succeeds.
					if (cache.GetRefCount() <= 0)
					{
						m_relativeKey.Remove(asset);
						m_cache.Remove(key);
					}
					return true;
				}
			}
			else
			{
				Log.Warning("[ResourceCacheMap] Key not found, {0}", asset.name);
			}

			return false;
		}
	}
}
