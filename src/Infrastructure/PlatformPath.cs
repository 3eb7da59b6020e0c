/*
 * Maps the running platform to a folder name and builds paths under StreamingAssets from it.
 */
using UnityEngine;

namespace Fensabex.Infrastructure
{
    public class PlatformPath
    {

        public static string ToString(RuntimePlatform target)
        {
            switch (target)
            {
                // The editor and the player of one OS share a folder name. Platforms not listed
                // fall through to "Unknow".
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    return "Windows";
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    return "Mac";
                default:
                    return "Unknow";
            }
        }

        public static string StreamingPath(string relPath)
        {
            var platformName = PlatformPath.ToString(UnityEngine.Application.platform);
            // On Android, for example, relPath "a/b.txt" becomes streamingAssetsPath +
            // "/Android/a/b.txt".
            platformName = string.Format("{0}/{1}/{2}", UnityEngine.Application.streamingAssetsPath, platformName, relPath);
            // Every call logs at error level.
            Debug.LogError("streamingpath:" + platformName);
            return platformName;
        }
    }
}
