/*
 * Enums for the easyar namespace covering camera setup and state, tracking and localization
 * status, file locations, pixel formats, screen recording and video playback. All values are
 * explicit; most count up from 0, while some skip numbers, use powers of two or go negative, so
 * values must be matched by member rather than assumed consecutive.
 */
namespace easyar
{
    public enum AndroidCameraApiType
    {
        Camera1 = 0,
        Camera2 = 1,
    }

    public enum CameraDeviceFocusMode
    {
        Normal = 0,
        /// <summary>
        /// No member has the value 1, so casting 1 gives an unnamed focus mode.
        /// </summary>
        Continousauto = 2,
        Infinity = 3,
        Macro = 4,
        Medium = 5,
    }

    public enum CameraDevicePreference
    {
        PreferObjectSensing = 0,
        PreferSurfaceTracking = 1,
        PreferMotionTracking = 2,
    }

    public enum CameraDevicePresetProfile
    {
        Photo = 0,
        High = 1,
        Medium = 2,
        Low = 3,
    }

    public enum CameraDeviceType
    {
        Default = 0,
        Back = 1,
        Front = 2,
    }

    public enum CameraState
    {
        /// <summary>
        /// The default value 0 is Unknown.
        /// </summary>
        Unknown = 0,
        Disconnected = 1,
        Preempted = 2,
    }

    public enum CloudStatus
    {
        FoundTargets = 0,
        TargetsNotFound = 1,
        Reconnecting = 2,
        ProtocolError = 3,
    }

    public enum ImageTrackerMode
    {
        PreferQuality = 0,
        PreferPerformance = 1,
    }

    public enum InputFrameTrackingStatus
    {
        NotTracking = 0,
        Tracking = 1,
    }

    public enum LocalizeConfig
    {
        UntilSuccess = 0,
        Keep = 1,
        Once = 2,
        KeepUpdate = 3,
    }

    public enum LogLevel
    {
        Error = 0,
        Warning = 1,
        Info = 2,
    }

    public enum MapConfig
    {
        NotExtend = 0,
        Extend = 1,
    }

    public enum MapTrackingStatus
    {
        NotTracking = 0,
        Tracking = 1,
    }

    public enum MotionTrackingStatus
    {
        NotTracking = 0,
        BadTracking = 1,
        GoodTracking = 2,
    }

    public enum OptionalTag
    {
        None = 0,
        Some = 1,
    }

    public enum PathType
    {
        Absolute = 0,
        StreamingAssets = 1,
    }

    public enum PermissionStatus
    {
        Granted = 0,
        Denied = 1,
        Error = 2,
    }

    /// <summary>
    /// Unknown is 0; the nine named formats run from 1 to 9.
    /// </summary>
    public enum PixelFormat
    {
        Unknown = 0,
        Gray = 1,
        YUV_NV21 = 2,
        YUV_NV12 = 3,
        YUV_I420 = 4,
        YUV_YV12 = 5,
        RGB888 = 6,
        BGR888 = 7,
        RGBA8888 = 8,
        BGRA8888 = 9,
    }

    public enum PlaneType
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public enum RecordProfile
    {
        /// <summary>
        /// Each profile is a separate power of two, from 1 for 1080P_Low to 256 for 480P_High.
        /// </summary>
        Quality_1080P_Low = 1,
        Quality_1080P_Middle = 2,
        Quality_1080P_High = 4,
        Quality_720P_Low = 8,
        Quality_720P_Middle = 16,
        Quality_720P_High = 32,
        Quality_480P_Low = 64,
        Quality_480P_Middle = 128,
        Quality_480P_High = 256,
        /// <summary>
        /// Shares 16 with Quality_720P_Middle, so the two compare equal and ToString may give
        /// either name.
        /// </summary>
        Quality_Default = 16,
    }

    public enum RecordStatus
    {
        /// <summary>
        /// Values are neither consecutive nor start at 0, so default(RecordStatus) names no member.
        /// </summary>
        OnStarted = 2,
        OnStopped = 4,
        FailedToStart = 514,
        FileSucceeded = 1024,
        FileFailed = 1025,
        LogInfo = 2048,
        LogError = 4096,
    }

    public enum RecordVideoOrientation
    {
        Landscape = 0,
        Portrait = 1,
    }

    public enum RecordVideoSize
    {
        /// <summary>
        /// These equal the RecordProfile Middle values: 2 for 1080p, 16 for 720p, 128 for 480p.
        /// </summary>
        Vid1080p = 2,
        Vid720p = 16,
        Vid480p = 128,
    }

    public enum RecordZoomMode
    {
        NoZoomAndClip = 0,
        ZoomInWithAllContent = 1,
    }

    public enum StorageType
    {
        App = 0,
        Assets = 1,
        Absolute = 2,
    }

    public enum SurfaceTrackingStatus
    {
        NotTracking = 0,
        BadTracking = 1,
        GoodTracking = 2,
    }

    public enum TargetStatus
    {
        Unknown = 0,
        Undefined = 1,
        Detected = 2,
        Tracked = 3,
    }

    public enum VideoStatus
    {
        /// <summary>
        /// Error is -1, which leaves Ready as the default value 0.
        /// </summary>
        Error = -1,
        Ready = 0,
        Completed = 1,
    }

    public enum VideoType
    {
        Normal = 0,
        TransparentSideBySide = 1,
        TransparentTopAndBottom = 2,
    }
}
