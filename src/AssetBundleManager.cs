using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads asset bundles through Unity's cache, on Loom's coroutines, and keeps each loaded
/// bundle, since a bundle cannot be loaded twice.
/// </summary>
public static class AssetBundleManager
{
    private static readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// Hands the bundle at url to the callback, or null when it cannot be had.
    /// </summary>
    public static void Load(string url, Action<AssetBundle> callback, int version)
    {
        AssetBundle bundle;
        if (bundles.TryGetValue(url, out bundle) && bundle != null)
        {
            callback.CallCallback(bundle);
            return;
        }
        Loom.Instance.StartCoroutine(Download(url, callback, version));
    }

    private static IEnumerator Download(string url, Action<AssetBundle> callback, int version)
    {
        WWW www = WWW.LoadFromCacheOrDownload(url, version);
        yield return www;
        AssetBundle bundle = string.IsNullOrEmpty(www.error) ? www.assetBundle : null;
        if (bundle != null)
            bundles[url] = bundle;
        callback.CallCallback(bundle);
    }
}
