/*
 * Static helpers for Base64 text, the device id, list formatting, and turning encoded image bytes
 * into textures or sprites. ByteToImage wraps the GetTexture2d coroutine in a UniRx observable.
 * Once subscribed, it decodes the bytes, sets the sprite on the Image and unloads unused assets,
 * then emits the Image once and completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    public static class Utils
    {
        //base64 编码
        public static string Base64Encode(string message)
        {
            // Null or empty input gives an empty string; otherwise the UTF-8 bytes are
            // Base64-encoded, so "hi" becomes "aGk=".
            if (string.IsNullOrEmpty(message))
            {
                return string.Empty;
            }
            byte[] bytes = Encoding.GetEncoding("utf-8").GetBytes(message);
            return System.Convert.ToBase64String(bytes);
        }

        //base64 解码
        public static string Base64Decode(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return string.Empty;
            }
            // Input that is not valid Base64 makes Convert.FromBase64String throw a
            // FormatException, which is not caught here.
            byte[] outputb = System.Convert.FromBase64String(message);
            return Encoding.GetEncoding("utf-8").GetString(outputb);
        }

        public static string GetDeviceUid()
        {
            //https://docs.unity3d.com/cn/2018.4/ScriptReference/SystemInfo-deviceUniqueIdentifier.html
            //从iOS 8.0开始iOS 的 identifierForVendor支持
            //在Android EDITOR GL模拟器中  deviceUniqueIdentifier返回的值为  n / a
            return SystemInfo.deviceUniqueIdentifier;
        }

        //输出格式化字符串
        public static string ToFormatString<T>(this IEnumerable<T> list)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            bool first = true;
            foreach (T item in list)
            {
                if (!first)
                {
                    sb.Append(", ");
                }
                first = false;
                // Items are joined with ", " inside brackets: {1,2,3} gives "[1, 2, 3]" and an
                // empty sequence gives "[]".
                sb.Append(item);
            }
            sb.Append("]");
            return sb.ToString();
        }
        //字节数组转图片方法
        public static Texture2D ByteToTexture2d(byte[] bytes, int width, int height)
        {
            var tex = new Texture2D(2, 2);
            // LoadImage replaces the 2x2 placeholder size with the encoded image's own dimensions.
            tex.LoadImage(bytes);
            return tex;
        }

        //字节数组转图片方法
        public static IObservable<Image> ByteToImage(Image image, byte[] bytes, int width, int height)
        {
            return Observable.FromCoroutine<Image>(observer =>
            {
                return GetTexture2d(image, bytes, width, height, observer);
            });
        }

        private static IEnumerator GetTexture2d(Image img, byte[] bytes, int width, int height, IObserver<Image> observer)
        {
            var texture = new Texture2D(width, height);
            texture.LoadImage(bytes);
            yield return new WaitForSeconds(0.01f);
            // The sprite covers the whole decoded texture with a centred pivot.
            Sprite bgSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                new Vector2(.5f, .5f));

            img.sprite = bgSprite;

            //清除缓存防止内存暴涨
            yield return new WaitForSeconds(0.01f);
            // Runs after the new sprite is assigned, so that textures no longer referenced can be
            // freed.
            Resources.UnloadUnusedAssets();

            observer.OnNext(img);
            observer.OnCompleted();
        }
    }
}
