using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace DorroNo
{
    /// <summary>
    /// 리소스 매니저
    /// </summary>
    public class LegacyResourceManager
    {
        /// <summary>
        /// Keys have the form "extension:name" with a lowercase extension, for example
        /// "prefab:EzPanel". Both the registered and the managed paths have to produce the same key
        /// form.
        /// </summary>
        private static readonly Dictionary<string, UnityEngine.Object> mMapCache = new Dictionary<string, Object>();

        /// <summary>
        /// GamaObject 매핑
        /// </summary>
        /// <param name="o"></param>
        public static void RegisterGameObject(GameObject o)
        {
            // The key is built from the object's name, so two objects with the same name share one
            // key and the second one is skipped.
            string assetKey = MakeAssetKey(o.name, ".prefab");

            if (FindAsset<GameObject>(assetKey) != null)
            {
                Log.Warning("Registered alread - {0}", assetKey);
                return;
            }

            Register(assetKey, o);
        }

		/// <summary>
		/// GamaObject 해제
		/// </summary>
		/// <param name="o"></param>
		public static void UnregisterGameObject(GameObject o)
		{
			Unregister(o);
		}

        /// <summary>
        /// 매핑되어있는 모든 에셋을 해제한다.
        /// </summary>
        public static void Clear()
        {
            // GameObjects, Components and AssetBundles cannot go through Resources.UnloadAsset, so
            // they are left to UnloadUnusedAssets.
            foreach (KeyValuePair<string, UnityEngine.Object> pair in mMapCache)
            {
                UnityEngine.Object asset = pair.Value;
                if (asset is GameObject == false &&
                    asset is Component == false &&
                    asset is AssetBundle == false)
                {
                    Resources.UnloadAsset(asset);
                }
            }

            mMapCache.Clear();
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 시스템의 애셋캐싱을 제외한 모든 애셋을 해제합니다.
        /// </summary>
        public static void UnloadUnused()
        {
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// UI등에 프리로드가 필요한 리소스들
        /// UIRoot의 초기화보다 먼저 실행되어야 합니다.
        /// (UIRoot내부에서 EzPanel을 쓰기 때문에, @@UIRoot를 이 클래스보다 스크립트 실행
        /// 순서에 있어 늦추어서..)
        /// </summary>
        public static void PreloadGameFrameworkAssets()
        {
            // These four prefabs are cached before UIRoot initialises, because it relies on them.
            LoadManagedAsset<GameObject>("EzPanel.prefab");
            LoadManagedAsset<GameObject>("EzOverlay.prefab");
            LoadManagedAsset<GameObject>("EzInputBlock.prefab");
            LoadManagedAsset<GameObject>("FadePanel.prefab");
        }

        /// <summary>
        /// 텍스트 파일 로딩시 사용합니다.
        /// </summary>
        public static string ReadAllText(string fileName)
        {
            string path = PathEx.Lookup(fileName);
            TextAsset ta = Resources.Load<TextAsset>(path);

            if (ta != null)
            {
                // The text is read before the asset is unloaded. After that, only the copied
                // string remains.
                string text = ta.text;
                Resources.UnloadAsset(ta);
                return text;
            }
            else
            {
                Log.Warning("'{0}' File not found. Run 'Tools > Pathmaker - Generate'", path);
                return null;
            }
        }

        /// <summary>
        /// 악보나 프로파일과 같이 Cache됨 없이 단순 로딩을 할 경우 사용됩니다.
        /// Resources.Load만 합니다.
        /// </summary>
        public static T LoadUnmanagedAsset<T>(string nameWithExtension) where T : UnityEngine.Object
        {
            // 로딩 경로 가져오기
            var path = PathEx.Lookup(nameWithExtension);
            // A null path means PathEx has no entry for this name, so Resources.Load is never
            // attempted.
            if (path == null)
            {
                Log.Error("Resource path not found, '{0}'", nameWithExtension);
                return null;
            }

            // 게임전용 리소스
            // 이 클래스를 통해 로딩한 리소스는 적절한 때 파괴되어야 한다.
            T result = Resources.Load<T>(path);
            if (result)
            {
                return result;
            }
            else
            {
                Log.Error("Prefab load failed, '{0}'", path);
                return null;
            }
        }

        public static Sprite LoadCacheSprite(string name)
        {
            // The ".png" suffix only sets the cache key and the PathEx lookup. The actual file
            // type comes from the Resources path.
            return LoadManagedAsset<Sprite>(name + ".png");
        }

        public static Texture2D LoadCacheTexture(string name)
        {
            return LoadManagedAsset<Texture2D>(name + ".png");
        }

        public static Sprite LoadSprite(string name)
        {
            return LoadUnmanagedAsset<Sprite>(name + ".png");
        }

        public static Texture2D LoadTexture(string name)
        {
            return LoadUnmanagedAsset<Texture2D>(name + ".png");
        }

        public static void UnloadAsset(Object asset)
        {
            Unregister(asset);
        }

        public static Material LoadCacheMaterial(string name)
        {
            return LoadManagedAsset<Material>(name + ".mat");
        }

        public static GameObject LoadPrefab(string name)
        {
            return LoadUnmanagedAsset<GameObject>(name + ".prefab");
        }

        /// <summary>
        /// 로드되어있는 프리팹을 인스턴스 시킨다. 파라메터만 일치하는 프리팹이 없다면
        /// Load 합니다
        /// </summary>
        /// <param name="name">프리팹의 이름.</param>
        /// <param name="parent">부모 트랜스폼.</param>
        public static GameObject NewCachePrefab(string name, Transform parent = null)
        {
            GameObject origin = LoadManagedAsset<GameObject>(name + ".prefab");

            if (!origin)
                return null;

            GameObject go;
            if (parent != null)
            {
                // Instantiating under a parent can change the scale, so it is reset to one for the
                // UI.
                go = GameObject.Instantiate(origin, parent) as GameObject;
                go.transform.localScale = Vector3.one;
            }
            else
            {
                go = GameObject.Instantiate(origin) as GameObject;
            }

            return go;
        }

        /// <summary>
        /// 확장자와 파일명으로 에셋 키를 반환합니다.
        /// </summary>
        private static string MakeAssetKey(string nameWithExtension)
        {
            // Example: "UI/Icon.PNG" becomes "png:Icon". The directory is dropped, so files with
            // the same name in different folders collide.
            string extension = Path.GetExtension(nameWithExtension).ToLower();
            string assetKey = string.Format("{0}:{1}", extension.TrimStart(new char[] { '.' }), Path.GetFileNameWithoutExtension(nameWithExtension));

            return assetKey;
        }

        /// <summary>
        /// 입력된 이름과 확장자로 에셋 키를 반환합니다.
        /// </summary>
        private static string MakeAssetKey(string name, string extension)
        {
            // Example: ("Hero", ".prefab") becomes "prefab:Hero". This has to match what the
            // single-argument form produces for "Hero.prefab".
            return string.Format("{0}:{1}", extension.TrimStart(new char[] { '.' }), name);
        }

        private static T FindAsset<T>(string key) where T : UnityEngine.Object
        {
            if (mMapCache.ContainsKey(key))
            {
                return mMapCache[key] as T;
            }
            else
            {
                return null;
            }
        }

        private static void Register(string key, UnityEngine.Object o)
        {
            if (o != null)
            {
                // An existing entry under the same key is replaced. Only RegisterGameObject checks
                // for that beforehand.
                mMapCache[key] = o;
            }
        }

        private static void Unregister(UnityEngine.Object o)
        {
            // A linear search by value. Only the first matching entry is removed.
            foreach (KeyValuePair<string, UnityEngine.Object> pair in mMapCache)
            {
                if (pair.Value.Equals(o))
                {
                    // Breaking out right after the removal avoids changing the dictionary while it
                    // is still being enumerated.
                    Unregister(pair.Key);
                    break;
                }
            }
        }

        private static void Unregister(string key)
        {
            if (mMapCache.ContainsKey(key))
            {
                UnityEngine.Object o = mMapCache[key];
                if (o is GameObject == false &&
                    o is Component == false &&
                    o is AssetBundle == false)
                {
                    Resources.UnloadAsset(o);
                }
                mMapCache.Remove(key);
            }
        }

        /// <summary>
        /// Returns the cached asset if there is one. Otherwise it loads and caches it, and a failed
        /// load is never cached.
        /// </summary>
        private static T LoadManagedAsset<T>(string nameWithExtension) where T : UnityEngine.Object
        {
            // 맵에 등록되어있는 이름
            string assetKey = MakeAssetKey(nameWithExtension);

            // 캐싱되어 있는 에셋을 로드
            T result = FindAsset<T>(assetKey);
            // A cached entry of a different type also comes back as null here. It is then
            // reloaded, and registering it again replaces the entry under the same key.
            if (result == null)
            {
                // 로딩 경로 가져오기
                var path = PathEx.Lookup(nameWithExtension);
                if (path == null)
                {
                    Log.Warning("Resource path not found, '{0}'", nameWithExtension);
                    return null;
                }

                // 캐싱되있는 에셋이 없다면 로드
                result = Resources.Load<T>(path);

                if (result)
                {
                    Register(assetKey, result);
                }
                else
                {
                    Log.Warning("Prefab load failed, '{0}'", path);
                    return null;
                }
            }
            return result;
        }

        /// <summary>
        /// 에디터 전용 에셋 가져오기
        /// </summary>
        public void FindEditorAsset()
        {
        }

        /// <summary>
        /// 기즈모 전용
        /// </summary>
        public void FindGizmo()
        {
        }

        /// <summary>
        /// 스트리밍
        /// </summary>
        public void FindStreamingAsset()
        {
        }

        IEnumerator DownloadImage(string url, UnityAction<Sprite> listener)
        {
            Texture2D texture = new Texture2D(1, 1);
            WWW www = new WWW(url);
            yield return www;
            www.LoadImageIntoTexture(texture);
            Sprite image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            listener(image);
        }

        IEnumerator DownloadImage(string url, UnityAction<Texture2D> listener)
        {
            Texture2D texture = new Texture2D(1, 1);
            WWW www = new WWW(url);
            yield return www;
            www.LoadImageIntoTexture(texture);
            listener(www.texture);
        }

        IEnumerator LoadImageFromLocalStorage(string fileName, UnityAction<Texture2D> listener)
        {
            string directory = "file://" + Application.dataPath + "/../Patch" + fileName + ".png";
            WWW www = new WWW(directory);
            yield return www;
            listener(www.texture);
        }

        /// <summary>
        /// 확장전 에셋
        /// </summary>
        public void FindExternalAsset()
        {
        }
    }
}
