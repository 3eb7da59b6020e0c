/*
 * Loads thumbnail textures from the resource server by short URL and keeps each successful
 * download in memory, keyed by that short URL. The callback form answers from the cache at once or
 * starts a download coroutine. The Task form wraps the callback so callers can await it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fensabex.Infrastructure;
using UnityEngine;

namespace TaldeTec
{
    /// <summary>
    /// 图片集合服务
    /// </summary>
    public class ImageCacheService : MonoBehaviour
    {
        public static ImageCacheService Instance { get; private set; }

        /// <summary>
        /// Nothing is removed, so cached textures stay for the lifetime of this component.
        /// </summary>
        readonly Dictionary<string, Texture2D> _caches = new Dictionary<string, Texture2D>();

        public void Awake()
        {
            Instance = this;
        }

        public void LoadTexture2DFromServer(string shortUrl, Action<Texture2D> callback)
        {
            // Only non-null downloads are cached, so a URL that failed is requested again on its
            // next load.
            if (_caches.ContainsKey(shortUrl))
            {
                callback?.Invoke(_caches[shortUrl]);
            }
            else
            {
                StartCoroutine(DownloadPicture(shortUrl, callback));
            }
        }

        public async Task<Texture2D> LoadTexture2DFromServer(string shortUrl)
        {
            var tcs = new TaskCompletionSource<Texture2D>();
            // A download that fails or yields no texture completes the task with null.
            LoadTexture2DFromServer(shortUrl, r => { tcs.SetResult(r); });
            return await tcs.Task;
        }

        private IEnumerator DownloadPicture(string  shortUrl, Action<Texture2D> callback)
        {
            // The full URL is the resource server base, then Img/, then the short URL.
            var url = UrlHelper.GetResourceSeverUrl() + "Img/"+ shortUrl;
            var www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("URL = " + www.url + "\nError = " + www.error);
                callback?.Invoke(null);
                yield break;
            }

            // Each read of www.texture makes a new texture, so it is read once.
            var texture = www.texture;
            if (texture != null)
            {
                _caches[shortUrl] = texture;
            }
            callback?.Invoke(texture);
        }
    }
}
