/*
 * Loads an asset bundle from the Patch/tile folder next to the data path through Unity's cache,
 * keyed by version. It then puts one named texture from the bundle on this object's MeshRenderer
 * material, and Start runs this once.
 */
using System.Collections;
using UnityEngine;

namespace DorroNo
{
    public class BundleLoader : MonoBehaviour
    {
        public int version;

        public BundleLoader()
        {

        }

        public IEnumerator LoadBundle()
        {
            var url = "file://" + Application.dataPath + "/../Patch/tile";
            // Caching must be ready before LoadFromCacheOrDownload, so this yields one frame at a
            // time until it is.
            while (!Caching.ready)
            {
                yield return null;
            }
            using (var www = WWW.LoadFromCacheOrDownload(url, version))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError(www.error);
                    yield break;
                }
                var bundle = www.assetBundle;
                foreach (var name in bundle.GetAllAssetNames())
                {
                }

                var texture = bundle.LoadAsset<Texture>("assets/assetbundles/town_ground_01_11.png");
                var renderer = gameObject.GetComponent<MeshRenderer>();
                var m = renderer.material;
                m.mainTexture = texture;

                // Unload(false) frees the bundle but keeps the texture that was already loaded on
                // the material.
                bundle.Unload(false);
            }
        }

        // Use this for initialization
        void Start()
        {
            StartCoroutine(LoadBundle());
        }

    }
}
