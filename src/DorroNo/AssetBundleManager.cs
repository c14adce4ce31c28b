/*
 * Loads Unity asset bundles in three ways. LoadAssetBundle gets a bundle from the cache or
 * downloads it by URL and version, then instantiates three prefabs from it. SaveAssetBundleOnDisk
 * downloads every bundle listed in Config and writes each one into a local folder.
 * LoadAssetFromLocalDisk reads a bundle back from that same folder and spawns one prefab. Config
 * and the folder path are shared by the save and local-load steps.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace DorroNo
{
public class AssetBundleManager : MonoBehaviour {

	public AssetBundleConfig Config;

	protected void Awake()
	{
    }

	IEnumerator LoadAssetBundle(string bundleUrl, int version)
	{
		// LoadFromCacheOrDownload needs the cache system ready, so this waits one frame at a time
		// until Caching.ready is true.
		while (!Caching.ready)
			yield return null;

		// 캐쉬에 AssetBundle이 없다면 디스어레이로부터 다운로드 한다
		using (var www = WWW.LoadFromCacheOrDownload(bundleUrl, version))
		{
			yield return www;

			if (www.error != null)
				throw new Exception("WWW 다운로드에 에러가 생겼습니다.:" + www.error);

			AssetBundle bundle = www.assetBundle;
			// Loads "Cube 1" to "Cube 3" and spaces them along x: i=0 gives -10, i=1 gives 0, i=2
			// gives 10.
			for (int i = 0; i < 3; ++i)
			{
				AssetBundleRequest request = bundle.LoadAssetAsync("Cube " + (i + 1), typeof(GameObject));
				yield return request;
				GameObject obj = Instantiate(request.asset) as GameObject;
				obj.transform.position = new Vector3(-10.0f + i * 10, 0.0f, 0.0f);

			}
			// Unload(false) frees the bundle itself while keeping the loaded assets and the
			// spawned objects alive.
			bundle.Unload(false);
		} // memory is freed from the web stream (www.Dispose() gets called implicitly)

	}

	IEnumerator SaveAssetBundleOnDisk()
	{
		for (int i = 0; i < Config.Bundles.Length; ++i)
		{
			AssetBundleInfo bundleInfo = Config.Bundles[i];

            // The URL is plain concatenation, so Config.Url must already end with a path
            // separator.
            string uri = Config.Url + bundleInfo.BundleName;

            UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Get(uri);
			yield return request.Send();

			// This is the same relative folder that LoadAssetFromLocalDisk reads from. It is
			// created before the first file is written.
			string targetDir = "Assets/AssetBundles/";
			if (!Directory.Exists(targetDir))
			{
				Directory.CreateDirectory(targetDir);
			}

			string targetPath = targetDir + bundleInfo.BundleName;

			// A failed request or an error status is logged and skipped; otherwise an
			// existing file with the same name is overwritten.
			if (!string.IsNullOrEmpty(request.error) || request.responseCode >= 400 || request.downloadHandler.data == null)
			{
				UnityEngine.Debug.LogError("Failed to download AssetBundle: " + uri + " " + request.error + " (" + request.responseCode + ")");
				continue;
			}
			File.WriteAllBytes(targetPath, request.downloadHandler.data);
		}

	}

	IEnumerator LoadAssetFromLocalDisk(string bundleName)
	{
		var bundleDir = "Assets/AssetBundles/";

		// LoadFromFile is synchronous and returns null when the file is missing or is not a valid
		// bundle.
		var targetBundle = AssetBundle.LoadFromFile(Path.Combine(bundleDir, bundleName));
		if (targetBundle == null)
		{
			UnityEngine.Debug.Log("Failed to load AssetBundle!");
			yield break;
		}
		else
		{
			UnityEngine.Debug.Log("Successed to load AssetBundle!");
		}

		var cubeObj = targetBundle.LoadAsset<GameObject>("P_C0001");
		var instSuccess = Instantiate(cubeObj, Vector3.zero, Quaternion.identity);
	}
}
}
