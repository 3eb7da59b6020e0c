/*
 * Loads assets from asset bundles through AssetBundleManager and hands them to callers. Each
 * public loader starts a LoadAsset or LoadAssets coroutine with a fixed bundle name: gui, uiatlas,
 * uisprite, models, effect or audios. The callback receives the asset, an instance of it, or null.
 * Each Task overload wraps its callback form in a TaskCompletionSource, so callers can await the
 * same result. Instance is published in Setup. Initialize sets the bundle root URL, waits for the
 * manifest and then sets the flag that LoadUIAtlasAsync checks. Scenes load through
 * LoadLevelAsync, which calls its finish callback only when a request was returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using AssetBundles;
using UnityEngine;
using UnityEngine.U2D;
using uFrame.Kernel;

namespace Fensabex.Infrastructure
{
    /// <summary>
    /// 资源服务
    /// 通过网络加载的Assetbundles
    /// </summary>
    public class ResourceService: SystemServiceMonoBehavior
    {
        /// <summary>
        /// Null until Setup runs; AudioHelper reaches this service through it.
        /// </summary>
        public static ResourceService Instance { get; private set; }

        /// <summary>
        /// 是否已经完成资源清单的初始化
        /// </summary>
        private bool _isInitAssetBundlesFinished;

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Setup()
        {
            base.Setup();
            // Published after base.Setup, so the service is reachable only once setup has run.
            Instance = this;
        }

        #region 加载公共gui相关资源方法

        /// <summary>
        /// 异步方式加载gui
        /// </summary>
        /// <param name="guiName">gui名字</param>
        /// <param name="callback">回调方法</param>
        public void LoadGuiAsync(string guiName, Action<GameObject> callback)
        {
            //取得加载Gui的协程
            StartCoroutine(LoadAsset<GameObject>("gui", guiName,
                delegate (GameObject r)
                {
                    // The callback receives a new instance, not the bundle asset, or null when there is
                    // none. LoadPrefabAsync below passes the asset itself without instantiating it.
                    callback(r == null ? null : GameObject.Instantiate(r));
                }));
        }

        /// <summary>
        /// Gives null when AssetBundleManager cannot provide the screen.
        /// </summary>
        public async Task<GameObject> LoadGuiAsync(string guiName)
        {
            // The task completes when the coroutine invokes the callback. This includes completing
            // with null when AssetBundleManager returns no request.
            TaskCompletionSource<GameObject> tcs = new TaskCompletionSource<GameObject>();
            LoadGuiAsync(guiName, r =>
            {
                tcs.SetResult(r);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// 异步方式加载gui
        /// 只是加载，不实例化
        /// </summary>
        /// <param name="guiName">gui名字</param>
        /// <param name="callback">回调方法</param>
        public void LoadPrefabAsync(string guiName, Action<GameObject> callback)
        {
            //取得加载Gui的协程
            StartCoroutine(LoadAsset<GameObject>("gui", guiName,
                delegate (GameObject r)
                {
                    // The prefab asset is passed on as it is, with no Instantiate call.
                    callback(r);
                }));
        }

        /// <summary>
        /// Awaits the callback form, so the result is the uninstantiated prefab.
        /// </summary>
        public async Task<GameObject> LoadPrefabAsync(string guiName)
        {
            TaskCompletionSource<GameObject> tcs = new TaskCompletionSource<GameObject>();
            LoadPrefabAsync(guiName, r =>
            {
                tcs.SetResult(r);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// 加载图集
        /// </summary>
        /// <param name="assetName">图集名字</param>
        /// <param name="callback"></param>
        public void LoadUIAtlasAsync(string assetName, Action<SpriteAtlas> callback)
        {
            // The flag is set only at the end of Initialize. Before that, this method logs an
            // error and returns without calling callback, so the caller gets no reply at all.
            if (!_isInitAssetBundlesFinished)
            {
                Debug.LogError($"试图载入{assetName}图集，但AssetBundles 未初始化完成，无法载入资源！");
                return;
            }
            Debug.Log("加载图集" + assetName);
            //取得加载Gui的协程
            StartCoroutine(LoadAsset<SpriteAtlas>("uiatlas", assetName,
                delegate (SpriteAtlas r)
                {
                    callback(r);
                }));
        }

        /// <summary>
        /// 加载2DTexture
        /// </summary>
        /// <param name="spriteName"></param>
        /// <param name="callback"></param>
        public void LoadTexture2DAsync(string spriteName, Action<Texture2D> callback)
        {
            //取得加载Gui的协程
            StartCoroutine(LoadAsset<Texture2D>("uisprite", spriteName,
                delegate (Texture2D r)
                {
                    callback(r);
                }));
        }

        //  加载2dtexture异步版本
        public async Task<Texture2D> LoadTexture2DAsync(string spriteName)
        {
            // Same completion-source wrapper as the other Task overloads; resolves to null if no
            // request is returned.
            TaskCompletionSource<Texture2D> tcs = new TaskCompletionSource<Texture2D>();
            LoadTexture2DAsync(spriteName, r =>
            {
                tcs.SetResult(r);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// 加载图片
        /// </summary>
        /// <param name="spriteName"></param>
        /// <param name="callback"></param>
        public void LoadSpritesAsync(string spriteName, Action<Sprite[]> callback)
        {
            //取得加载Gui的协程
            StartCoroutine(LoadAssets<Sprite>("uisprite", spriteName,
                delegate (Sprite[] r)
                {
                    callback(r);
                }));
        }

        public async Task<Sprite[]> LoadSpritesAsync(string spriteName)
        {
            TaskCompletionSource<Sprite[]> tcs = new TaskCompletionSource<Sprite[]>();
            LoadSpritesAsync(spriteName, r =>
            {
                tcs.SetResult(r);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// 以异步方式加载模型
        /// </summary>
        /// <param name="modelName"></param>
        /// <param name="callback"></param>
        public void LoadModelAsync(string modelName, Action<UnityEngine.GameObject> callback)
        {
            //取得加载Gui的协程
            StartCoroutine(LoadAsset<UnityEngine.GameObject>("models", modelName,
                (r) =>
                {
                    callback(r == null ? null : GameObject.Instantiate(r));
                }));
        }

        //  加载模型异步版本
        public async Task<UnityEngine.GameObject> LoadModelAsync(string modelName)
        {
            TaskCompletionSource<GameObject> tcs = new TaskCompletionSource<GameObject>();
            LoadModelAsync(modelName, r =>
            {
                tcs.SetResult(r);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// 特效加载
        /// </summary>
        /// <param name="effectName"></param>
        /// <param name="callback"></param>
        public void LoadEffectAsync(string effectName, Action<UnityEngine.GameObject> callback)
        {
            //取得加载Gui的协程
            StartCoroutine(LoadAsset<UnityEngine.GameObject>("effect", effectName,
                (r) =>
                {
                    callback(r == null ? null : GameObject.Instantiate(r));
                }));
        }
        
        //  加载特效异步版本
        public async Task<UnityEngine.GameObject> LoadEffectAsync(string effectName)
        {
            TaskCompletionSource<GameObject> tcs = new TaskCompletionSource<GameObject>();
            LoadEffectAsync(effectName, r =>
            {
                tcs.SetResult(r);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// 音频加载
        /// </summary>
        /// <param name="audioName"></param>
        /// <param name="callback"></param>
        public void LoadAudioClipAsync(string audioName, Action<AudioClip> callback)
        {
            //取得加载Gui的协程
            StartCoroutine(LoadAsset<AudioClip>("audios", audioName,
                (r) =>
                {
                    callback(r);
                }));
        }

        //  加载音频异步版本
        public async Task<AudioClip> LoadAudioClipAsync(string audioName)
        {
            TaskCompletionSource<AudioClip> tcs = new TaskCompletionSource<AudioClip>();
            LoadAudioClipAsync(audioName, r =>
            {
                tcs.SetResult(r);
            });
            return await tcs.Task;
        }

        /// <summary>
        /// 获取视频地址
        /// </summary>
        /// <param name="videoName"></param>
        public string GetVideoUrl(string videoName)
        {
            // For example, videoName "intro.mp4" gives the server URL followed by
            // "Videos/intro.mp4". No separator is inserted, so the server URL must already end
            // with one.
            return string.Format("{0}Videos/{1}", UrlHelper.GetResourceSeverUrl(), videoName);
        }
        /// <summary>
        /// 获取内置视频地址
        /// </summary>
        /// <param name="videoName"></param>
        public string GetInnerVideoUrl(string videoName)
        {
            // Unlike GetVideoUrl, a slash is inserted after streamingAssetsPath, because that path
            // has no trailing separator.
            return string.Format("{0}/InnerVideos/{1}", UnityEngine.Application.streamingAssetsPath, videoName);
        }
        #endregion
                
        #region 场景相关

        public void LoadSceneAsync(string sceneName, Action finishCallback = null)
        {
            // Runs on this behaviour's coroutine, so the load proceeds across frames while this
            // object stays active.
            StartCoroutine(LoadLevelAsync(sceneName, finishCallback));
        }
        #endregion
        #region 资源包加载方法

        protected IEnumerator Initialize()
        {
            // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
            AssetBundleManager.SetSourceAssetBundleURL(UrlHelper.GetAssetBundlesRootUrl() + "AssetBundles/");
            // AssetBundleManager.Initialize loads the manifest from the URL set just above, root
            // URL plus "AssetBundles/". The source URL must be set first.
            var request = AssetBundleManager.Initialize();
            if (request != null)
            {
                // Waits for the manifest load as a nested coroutine before anything is marked
                // ready.
                yield return StartCoroutine(request);
            }
            // Set even when no request was returned. From here on, LoadUIAtlasAsync stops
            // refusing.
            _isInitAssetBundlesFinished = true;
        }

        /// <summary>
        /// 异步方式加载资源
        /// </summary>
        /// <param name="assetBundleName">assetbundle包名字</param>
        /// <param name="assetName">资源名字</param>
        /// <param name="callback">回调方法，操作资源委托</param>
        /// <returns></returns>
        IEnumerator LoadAsset<T>(string assetBundleName, string assetName, Action<T> callback) where T : UnityEngine.Object
        {
            // When no request is returned, the callback gets null, so an awaiting Task completes.
            AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T));
            if (request == null)
            {
                callback(null);
                yield break;
            }
            // Yielding the operation as a nested coroutine suspends this loader until the bundle
            // and asset load finishes.
            yield return StartCoroutine(request);

            // The callback runs once, with whatever GetAsset returns for type T.
            callback(request.GetAsset<T>());
        }

        /// <summary>
        /// 异步方式加载资源
        /// </summary>
        /// <param name="assetBundleName">assetbundle包名字</param>
        /// <param name="assetName">资源名字</param>
        /// <param name="callback">回调方法，操作资源委托</param>
        /// <returns></returns>
        IEnumerator LoadAssets<T>(string assetBundleName, string assetName, Action<T[]> callback) where T : UnityEngine.Object
        {
            AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T));
            if (request == null)
            {
                // Callers receive a null array, not an empty one, when no request is returned.
                callback(null);
                yield break;
            }
            yield return StartCoroutine(request);

            // GetAssets returns every loaded object of type T, which LoadSpritesAsync passes on as
            // a Sprite array.
            var t = request.GetAssets<T>();
            callback(t);
        }
        #endregion
        #region 场景加载方法
        /// <summary>
        /// 异步方式加载场景
        /// </summary>
        /// <param name="sceneName"></param>
        /// <param name="finish"></param>
        IEnumerator LoadLevelAsync(string sceneName, Action finish)
        {
            // The bundle name is the scene name in lower case. For example, "MainMenu" loads level
            // "MainMenu" from bundle "mainmenu".
            AssetBundleLoadOperation request =
                AssetBundleManager.LoadLevelAsync(sceneName.ToLower(), sceneName, false);

            if (request == null)
            {
                // Unlike the asset loaders, a missing request ends here without a callback, so
                // finish is never called.
                yield break;
            }
            yield return StartCoroutine(request);

            if (finish != null)
            {
                finish();
            }
        }
        #endregion
    }
}
