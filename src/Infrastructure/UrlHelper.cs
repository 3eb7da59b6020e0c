/*
 * Builds server URLs from a fixed host and Define.ServerCode.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Fensabex.Infrastructure
{
    public static class UrlHelper
    {
        public static string GetResourceSeverUrl()
        {
            // A code of abc yields …/resources/abc/ here and …/abc/api from GetSeverUrl.
            return "http://app-server.example" + "/resources/" + Define.ServerCode + "/";
        }

        public static string GetSeverUrl()
        {
            return "http://app-server.example/" + Define.ServerCode + "/api";
        }

        public static string GetAssetBundlesRootUrl()
        {
            string path1 = UrlHelper.GetResourceSeverUrl();
            // The returned asset bundle root is the local streaming assets path with a trailing
            // slash.
            string path = UnityUtils.GetStreamingAssetsPath() + "/";
            return path;
        }

    }
}
