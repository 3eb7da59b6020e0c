/*
 * Singleton wrapper over the Vuforia camera: opening initialises and then starts the device, and
 * closing stops it and then deinitialises it.
 */
using UnityEngine;
using Vuforia;

namespace Fensabex.Infrastructure
{
    /// <summary>
    /// 摄像头控制辅助类
    /// </summary>
    public class CameraDeviceHelper
    {
        private CameraDeviceHelper()
        {
        }

        public static CameraDeviceHelper Instance { get; } = new CameraDeviceHelper();

        /// <summary>
        /// 关闭相机
        /// </summary>
        public void CloseCameraDevice()
        {
            // Stop runs before Deinit, the reverse of the Init-then-Start order in
            // OpenCameraDevice.
            CameraDevice.Instance.Stop();
            CameraDevice.Instance.Deinit();
        }

        /// <summary>
        /// 开启相机
        /// </summary>
        public void OpenCameraDevice()
        {
            //初始化相机
            CameraDevice.Instance.Init();
            //打开相机
            CameraDevice.Instance.Start();
        }
    }
}
