/*
 * Records screen size and compares its aspect ratio with a 750x1334 design base, which gives a
 * scale factor and a UI pixel multiplier. Init needs CameraHelper.Instance.UiCamera to exist, and
 * it must run before the static fields are read.
 */
using UnityEngine;

namespace Fensabex.Infrastructure
{
    public static class ScreenUtils
    {
        public const float CAMERA_SIZE_H = 3.75f;
        public const float BASE_W = 750f;
        public const float BASE_H = 1334f;
        /// <summary>
        /// This equals BASE_W / BASE_H.
        /// </summary>
        public const float BASE_ASPECTRATIO = 0.5622189f;

        public static float screenWidth;
        public static float screenHeight;
        public static float screenAspectRatio;
        public static float screenLocalScale;

        public static Rect screenRect;
        public static Rect cameraRect;
        public static float multiplyNum;

        #region Public Function

        public static void Init()
        {
            Camera targetCamera = CameraHelper.Instance.UiCamera;
            screenWidth = Screen.width;
            screenHeight = Screen.height;
            screenAspectRatio = screenWidth / screenHeight;
            screenRect = new Rect(0, 0, screenWidth, screenHeight);

            // screenLocalScale is always at least 1. A 1125x2436 screen, with ratio about 0.4618,
            // takes the else branch: scale is about 1.217 and multiplyNum is pixelWidth/750.
            if (BASE_ASPECTRATIO < screenAspectRatio)
            {
                screenLocalScale = screenAspectRatio / BASE_ASPECTRATIO;
                multiplyNum = targetCamera.pixelHeight / BASE_H;
            }
            else
            {
                screenLocalScale = BASE_ASPECTRATIO / screenAspectRatio;
                multiplyNum = targetCamera.pixelWidth / BASE_W;
            }
        }

        public static void ApplyPixelRect(Camera camera)
        {
            camera.pixelRect = cameraRect;
        }
        #endregion
    }
}
