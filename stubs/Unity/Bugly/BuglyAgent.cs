// Stand-in (plain) for the Bugly crash-report SDK, which can't be had here: an outside service, not
// rebuilt. It keeps what it was told and reports nothing.
using UnityEngine;

public static class BuglyAgent
{
    public static bool DebugMode { get; private set; }

    public static string AppId { get; private set; }

    public static bool ExceptionHandlerEnabled { get; private set; }

    public static void ConfigDebugMode(bool enable) => DebugMode = enable;

    public static void InitWithAppId(string appId)
    {
        AppId = appId;
        Debug.Log("[bugly] init " + appId);
    }

    public static void EnableExceptionHandler() => ExceptionHandlerEnabled = true;
}
