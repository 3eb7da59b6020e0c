// Stand-in (plain) for ShareSDK, which can't be had here: sharing and sign-in are outside services
// and are not rebuilt. It prints what it is asked to share and answers through the handlers:
// sharing answers Success; sign-in and user info are not available here and answer Fail.
using System.Collections;
using System.Collections.Specialized;
using Newtonsoft.Json;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        Unknown = 0,
        WeChat = 1,
        WeChatMoments = 2,
        QQ = 3,
        QZone = 4,
        SinaWeibo = 5,
    }

    public enum ResponseState
    {
        Begin = 0,
        Success = 1,
        Fail = 2,
        Cancel = 3,
    }

    public static class ContentType
    {
        public const int Text = 1;
        public const int Image = 2;
    }

    /// <summary>
    /// The fields of one share.
    /// </summary>
    public sealed class ShareContent
    {
        internal readonly OrderedDictionary Fields = new OrderedDictionary();

        public void SetContentType(int type) => Fields["contentType"] = type;

        public void SetShareType(int type) => Fields["shareType"] = type;

        public void SetTitle(string title) => Fields["title"] = title;

        public void SetText(string text) => Fields["text"] = text;

        public void SetUrl(string url) => Fields["url"] = url;

        public void SetTitleUrl(string url) => Fields["titleUrl"] = url;

        public void SetImagePath(string path) => Fields["imagePath"] = path;

        public void SetImageUrl(string url) => Fields["imageUrl"] = url;
    }

    public static class MiniJSON
    {
        public static string jsonEncode(object json) => JsonConvert.SerializeObject(json);
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        private int _reqId;

        public EventHandler shareHandler;
        public EventHandler authHandler;
        public EventHandler showUserHandler;

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            Debug.Log($"[share] {platform}: {MiniJSON.jsonEncode(content.Fields)}");
            // ShareSDK answers later, from the platform, and may report Fail or Cancel. Here the
            // handler always gets Success, and it runs inside ShareContent before the request id
            // is returned.
            shareHandler?.Invoke(++_reqId, ResponseState.Success, platform, new Hashtable(content.Fields));
            return _reqId;
        }

        public int Authorize(PlatformType platform)
        {
            Debug.Log($"[share] authorize {platform}");
            authHandler?.Invoke(++_reqId, ResponseState.Fail, platform, NotAvailable());
            return _reqId;
        }

        public int GetUserInfo(PlatformType platform)
        {
            Debug.Log($"[share] get user info {platform}");
            showUserHandler?.Invoke(++_reqId, ResponseState.Fail, platform, NotAvailable());
            return _reqId;
        }

        private static Hashtable NotAvailable() => new Hashtable { ["msg"] = "sign-in is not available on the stand-in phone", ["stack"] = "" };
    }
}
