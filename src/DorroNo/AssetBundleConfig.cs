/*
 * Serializable asset data listing asset bundles, each a name with an integer version, alongside
 * one base URL string.
 */
using System;
using UnityEngine;

namespace DorroNo
{
    [Serializable]
    public class AssetBundleInfo
    {
        public int Version;
        public string BundleName;
    }

    public class AssetBundleConfig : ScriptableObject
    {
        public AssetBundleInfo[] Bundles;
        public string Url = @"https://127.0.0.1/assetbundles";
    }
}
