// Stand-in (working replacement) for Unity's AssetBundleManager scripts, which can't be had here:
// the manifest is read from the source folder, bundles go through the download cache, and a
// bundle's assets are the placeholder objects the host registered under its name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
    public static class Utility
    {
        /// <summary>
        /// The folder name of the platform's bundles.
        /// </summary>
        public static string GetPlatformName()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return "Windows";
                default:
                    return "OSX";
            }
        }
    }

    public static class AssetBundleManager
    {
        private static readonly Dictionary<string, WWW> Downloads = new Dictionary<string, WWW>();
        private static readonly Dictionary<string, AssetBundle> Loaded = new Dictionary<string, AssetBundle>();
        private static string _baseUrl;

        public static AssetBundleManifest AssetBundleManifestObject { get; private set; }

        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            _baseUrl = absolutePath;
        }

        internal static void Reset()
        {
            Downloads.Clear();
            Loaded.Clear();
            _baseUrl = null;
            AssetBundleManifestObject = null;
        }

        private static string BundleUrl(string bundleName) => _baseUrl + Utility.GetPlatformName() + "/" + bundleName;

        /// <summary>
        /// Loads the platform's manifest bundle; AssetBundleManifestObject is set when it is read.
        /// </summary>
        public static AssetBundleLoadManifestOperation Initialize()
        {
            return new AssetBundleLoadManifestOperation(new WWW(BundleUrl(Utility.GetPlatformName())), _baseUrl + Utility.GetPlatformName());
        }

        internal static void SetManifest(AssetBundleManifest manifest)
        {
            AssetBundleManifestObject = manifest;
        }

        /// <summary>
        /// Starts loading the bundle (once), through the cache at the manifest's hash; false
        /// while the manifest is not loaded.
        /// </summary>
        private static bool RequestBundle(string bundleName)
        {
            if (AssetBundleManifestObject == null)
            {
                Debug.LogError("Please initialize AssetBundleManifest by calling AssetBundleManager.Initialize()");
                return false;
            }
            if (!Loaded.ContainsKey(bundleName) && !Downloads.ContainsKey(bundleName))
            {
                Downloads[bundleName] = WWW.LoadFromCacheOrDownload(BundleUrl(bundleName), AssetBundleManifestObject.GetAssetBundleHash(bundleName));
            }
            return true;
        }

        /// <summary>
        /// True once the bundle has loaded or failed; its error is logged once.
        /// </summary>
        internal static bool IsBundleReady(string bundleName, out AssetBundle bundle)
        {
            if (Loaded.TryGetValue(bundleName, out bundle))
            {
                return true;
            }
            if (!Downloads.TryGetValue(bundleName, out var www) || !www.isDone)
            {
                return false;
            }
            Downloads.Remove(bundleName);
            if (www.error != null)
            {
                Debug.LogError($"Failed downloading bundle {bundleName} from {www.url}: {www.error}");
                return true;
            }
            bundle = Loaded[bundleName] = www.assetBundle;
            return true;
        }

        /// <summary>
        /// Null when the manifest is not loaded yet.
        /// </summary>
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            return RequestBundle(assetBundleName) ? new AssetBundleLoadAssetOperation(assetBundleName, assetName, type) : null;
        }

        public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            return RequestBundle(assetBundleName) ? new AssetBundleLoadLevelOperation(assetBundleName, levelName, isAdditive) : null;
        }
    }

    /// <summary>
    /// A load in progress; a coroutine can yield it until IsDone.
    /// </summary>
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current => null;

        public bool MoveNext() => !IsDone();

        public void Reset()
        {
        }

        public abstract bool IsDone();
    }

    public sealed class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
    {
        private readonly WWW _download;
        private readonly string _folder;

        internal AssetBundleLoadManifestOperation(WWW download, string folder)
        {
            _download = download;
            _folder = folder;
        }

        public override bool IsDone()
        {
            if (!_download.isDone)
            {
                return false;
            }
            if (_download.error != null)
            {
                Debug.LogError($"Failed downloading the manifest bundle from {_download.url}: {_download.error}");
            }
            else if (AssetBundleManager.AssetBundleManifestObject == null)
            {
                AssetBundleManager.SetManifest(new AssetBundleManifest(_folder));
            }
            return true;
        }
    }

    public sealed class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        private readonly string _bundleName;
        private readonly string _assetName;
        private readonly Type _type;
        private UnityEngine.Object[] _assets;

        internal AssetBundleLoadAssetOperation(string bundleName, string assetName, Type type)
        {
            _bundleName = bundleName;
            _assetName = assetName;
            _type = type;
        }

        public override bool IsDone()
        {
            if (_assets != null)
            {
                return true;
            }
            if (!AssetBundleManager.IsBundleReady(_bundleName, out var bundle))
            {
                return false;
            }
            _assets = bundle == null ? new UnityEngine.Object[0] : bundle.LoadAssetWithSubAssets(_assetName, _type);
            if (_assets.Length == 0)
            {
                Debug.LogError($"There is no asset with name \"{_assetName}\" in {_bundleName}");
            }
            return true;
        }

        public T GetAsset<T>() where T : UnityEngine.Object => _assets?.OfType<T>().FirstOrDefault();

        public T[] GetAssets<T>() where T : UnityEngine.Object => _assets?.OfType<T>().ToArray();
    }

    public sealed class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
    {
        private readonly string _bundleName;
        private readonly string _levelName;
        private readonly bool _isAdditive;
        private AsyncOperation _load;
        private bool _failed;

        internal AssetBundleLoadLevelOperation(string bundleName, string levelName, bool isAdditive)
        {
            _bundleName = bundleName;
            _levelName = levelName;
            _isAdditive = isAdditive;
        }

        public override bool IsDone()
        {
            if (_failed)
            {
                return true;
            }
            if (_load == null)
            {
                if (!AssetBundleManager.IsBundleReady(_bundleName, out var bundle))
                {
                    return false;
                }
                _load = bundle == null ? null : SceneManager.LoadSceneAsync(_levelName, _isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
                _failed = _load == null;
                return _failed;
            }
            return _load.isDone;
        }
    }
}
