/*
 * Caches the app's asset bundles once a network check reports success, and reports progress and
 * completion through published events. StartInit first initializes AssetBundleManager, then
 * fetches a JSON list of bundle files and sizes, and loads the bundles one at a time by URL and
 * manifest hash. Update runs each frame alongside that coroutine: it copies the current download's
 * byte count into a per-URL table and publishes that table's share of the listed total size. The
 * finished event is published only after every listed bundle has loaded without error.
 */
using AssetBundles;
using Fensabex.Application;
using Fensabex.Application.Common;
using Fensabex.Infrastructure;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using uFrame.Kernel;
using UniRx;

namespace Fensabex.Application.Common
{
    public class InitAssetBundles : uFrameComponent
    {
        readonly Dictionary<string, long> _downloadBytes = new Dictionary<string, long>();
        private AbInfo _abInfo;
        private WWW _currentDownload;
        private float _progressValue;

        public override void KernelLoaded()
        {
            base.KernelLoaded();

            this.OnEvent<CheckNetworkEvent>().Subscribe(p =>
            {
                if (p.IsOK)
                {
                    StartCoroutine(StartInit());
                }
            }).DisposeWith(this);
        }

        private IEnumerator StartInit()
        {
            _progressValue = 0;

            yield return StartCoroutine(Initialize());

            // Bundle files live under root/AssetBundles/<platform>/, below the same root that
            // Initialize gave to AssetBundleManager.
            string rootPath = UrlHelper.GetAssetBundlesRootUrl() + "AssetBundles/" + Utility.GetPlatformName() + "/";

            string url = rootPath + "AbInfos.json";
            var wwwAbInfos = new WWW(url);
            yield return wwwAbInfos;
            if (wwwAbInfos.isDone && !string.IsNullOrEmpty(wwwAbInfos.text))
            {
                _abInfo = JsonConvert.DeserializeObject<AbInfo>(wwwAbInfos.text);
            }
            else
            {
                Debug.LogError("无法下载AbInfos.json");
            }
            wwwAbInfos.Dispose();

            // Without a file list nothing is loaded, and neither a final progress event nor a
            // finished event is published.
            if (_abInfo == null)
            {
                yield break;
            }

            foreach (var x in _abInfo.AbFileInfos)
            {
                // Skips the bundle named after the platform and the .manifest text files, so only
                // content bundles are loaded here.
                if (x.FileName == Utility.GetPlatformName()) continue;
                if (x.FileName.EndsWith(".manifest")) continue;

                var fileUrl = rootPath + x.FileName;
                // Waits for the manifest requested in Initialize. Its hash decides whether
                // LoadFromCacheOrDownload reuses the cached copy or downloads the file again.
                while (AssetBundleManager.AssetBundleManifestObject == null)
                {
                    yield return null;
                }
                var hash = AssetBundleManager.AssetBundleManifestObject.GetAssetBundleHash(x.FileName);

                _currentDownload = WWW.LoadFromCacheOrDownload(fileUrl, hash);

                yield return _currentDownload;

                // After the load, the entry is set to the listed file size. A cache hit that
                // downloaded no bytes therefore still counts fully toward progress.
                _downloadBytes[_currentDownload.url] = x.FileSize;

                Debug.Log(string.Format("Load {0} is done, {1}. DownloadBytes: {2}, URL:{3}", x.FileName, _currentDownload.isDone, _currentDownload.bytesDownloaded, _currentDownload.url));

                // A failed download stops the run, as a missing file list does, so the finished
                // event never reports a bundle that is not in the cache.
                var error = _currentDownload.error;
                _currentDownload.Dispose();
                _currentDownload = null;
                if (!string.IsNullOrEmpty(error))
                {
                    Debug.LogError(error);
                    yield break;
                }
            }

            // Setting progress to 1 also stops Update's reporting, before the finished event goes
            // out.
            _progressValue = 1;
            this.Publish(new InitAssetBundlesProgressChangeEvent() { Value = 1 });
            this.Publish(new InitAssetBundlesFinished());
        }

        void Update()
        {
            // Acts only while a download is in flight and progress is below 1; StartInit nulls
            // _currentDownload after each file.
            if (_currentDownload == null || !(_progressValue < 1)) return;

            _downloadBytes[_currentDownload.url] = (long)_currentDownload.bytesDownloaded;

            // Progress is the summed bytes divided by AbInfo.TotalSize; 30000 of 120000 gives
            // 0.25. Entries are keyed by URL, so each file counts once.
            _progressValue = 1.0f * _downloadBytes.Values.Sum() / _abInfo.TotalSize;

            this.Publish(new InitAssetBundlesProgressChangeEvent() { Value = _progressValue });
        }

        private IEnumerator Initialize()
        {
            AssetBundleManager.SetSourceAssetBundleURL(UrlHelper.GetAssetBundlesRootUrl() + "AssetBundles/");
            var request = AssetBundleManager.Initialize();
            if (request != null)
                yield return StartCoroutine(request);
        }
    }

    public class InitAssetBundlesFinished
    {
    }

    public class InitAssetBundlesProgressChangeEvent
    {
        public float Value { get; set; }
    }
}
