/*
 * Static front end for asset loading. Names carry an extension and are resolved through
 * PathEx.Lookup. LoadAsset and its typed wrappers go through one shared ResourceCacheMap, while
 * LoadUnmanagedAsset and ReadAllText call Resources.Load directly. Assets from LoadAsset should be
 * given back with UnloadAsset, which sends cache-tracked assets back to the map and unloads any
 * other asset directly. Clear empties the whole cache.
 */
using System;
using System.Collections;
using System.Linq;
using System.IO;
using UnityEngine;

namespace DorroNo
{
	// Resource 리소스 캐시 최적화를 위해 제공되는 Asset Cache 매니저이다.
	public static class ResourceManager
	{
		static ResourceCacheMap mCache = new ResourceCacheMap();


		public static void SaveTextureToFile(Texture2D tex2D, string fileName)
		{
			byte[] bytes = tex2D.EncodeToPNG();

			// Save image to temporary storage.
			string fname = Application.temporaryCachePath + "/" + fileName;
			// FileMode.Create overwrites an existing file of the same name.
			using (FileStream file = File.Open(fname, FileMode.Create))
			{
				var writer = new BinaryWriter(file);
				writer.Write(bytes);
			}
		}

		public static IEnumerator DownloadImage(string url, Action<Texture2D> result)
		{
			// This is a coroutine, so the caller must run it with StartCoroutine; result receives
			// the texture once the request completes.
			WWW www = new WWW(url);
			yield return www;

			result(www.texture);
		}

		/// <summary>
		/// The name is looked up in the path metadata and Resources.Load gets the resolved
		/// path; the result is not cached.
		/// </summary>
		public static T LoadUnmanagedAsset<T>(string fname) where T : UnityEngine.Object
		{
			string path = PathEx.Lookup(fname);
			if (path == null)
			{
				Log.Warning("File path not found, '{0}'", fname);
				return null;
			}

			T asset = Resources.Load<T>(path);
			return asset;
		}

		public static T LoadAsset<T>(string fname) where T : UnityEngine.Object
		{
			return mCache.Load<T>(fname);
		}

		public static void UnloadAsset(UnityEngine.Object asset)
		{
			if (asset == null)
				return;

			if (mCache.Contains(asset))
			{
				mCache.Unload(asset);
			}
			else
			{
				Resources.UnloadAsset(asset);
			}
		}

		public static Sprite LoadSprite(string name)
		{
			// The extension is appended because the path metadata keys include it, so "Hero" looks
			// up "Hero.png".
			Sprite asset = LoadAsset<Sprite>(name + ".png");
			return asset;
		}

		public static Texture2D LoadTexture(string name)
		{
			Texture2D asset = LoadAsset<Texture2D>(name + ".png");
			return asset;
		}

		public static Material LoadMaterial(string name)
		{
			Material asset = LoadAsset<Material>(name + ".mat");
			return asset;
		}

		public static GameObject LoadPrefab(string name)
		{
			GameObject asset = LoadAsset<GameObject>(name + ".prefab");
			return asset;
		}

		public static T Instantiate<T>(string name, Transform parent = null) where T : Component
		{
			GameObject go = Instantiate(name, parent);
			if (go != null)
			{
				T comp = go.GetComponent<T>();
				if (comp != null)
				{
					return comp;
				}
				else
				{
					// A missing component logs this error and then the instantiate error below
					// before null is returned.
					Log.Error("Component not found. {0}({1})", name, typeof(T).Name);
				}
			}

			Log.Error("GameObject instantiate failed. {0}({1})", name, typeof(T).Name);
			return null;
		}

		public static GameObject Instantiate(string name, Transform parent = null)
		{
			GameObject prefab = LoadPrefab(name);
			if (!prefab)
			{
				return null;
			}

			GameObject go;
			if (parent != null)
			{
				go = UnityEngine.Object.Instantiate<GameObject>(prefab, parent);
				// Under a parent the clone's local scale is forced to one; without a parent it
				// keeps the prefab's transform.
				go.transform.localScale = Vector3.one;
			}
			else
			{
				go = UnityEngine.Object.Instantiate(prefab) as GameObject;
			}
			return go;
		}

		public static string ReadAllText(string fileName)
		{
			string pathWithName = PathEx.Lookup(fileName);
			TextAsset asset = Resources.Load<TextAsset>(pathWithName);
			if (asset != null)
			{
				string text = asset.text;
				// The text is copied out and the TextAsset is unloaded at once, so nothing stays
				// cached.
				Resources.UnloadAsset(asset);
				return text;
			}
			else
			{
				Log.Warning("'{0}' File not found. Run 'Tools > Pathmaker - Generate'", pathWithName);
			}

			return null;
		}

		public static void Clear()
		{
			mCache.Clear();
		}
	}
}
