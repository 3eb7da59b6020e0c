/*
 * Captures part of the screen to a PNG and a Texture2D, saves the PNG under one fixed name in a
 * folder that depends on the platform, and passes the path and texture to an optional callback.
 * There are two coroutine paths. One renders the scene and UI cameras into a temporary render
 * texture; the other reads the frame already drawn, using a scale factor. Setup must run before
 * Instance is used, since Setup is the only place Instance is assigned.
 */
using System;
using System.Collections;
using System.IO;
using Fensabex.Infrastructure;
using uFrame.Kernel;
using UnityEngine;
using FensaBex.Common;

namespace TaldeTec
{
    /// <summary>
    /// 截取屏幕服务
    /// </summary>
    public class CaptureScreenService : SystemServiceMonoBehavior
    {
        public static CaptureScreenService Instance { get; private set; }

        public override void Setup()
        {
            base.Setup();
            Instance = this;
        }

        //截图保存
        public void SetScreenShotMultiCamera(Rect rect, Delegates.NotifierStrTexture2D finish = null)
        {
            StartCoroutine(ScreenShotMultiCamera(rect, finish));
        }
        private IEnumerator ScreenShotMultiCamera(Rect rect, Delegates.NotifierStrTexture2D finish = null)
        {
            // Waiting for the end of the frame lets rendering finish before pixels are read.
            yield return new WaitForEndOfFrame();

            var uiCam = CameraHelper.Instance.UiCamera;
            var sceneCam = CameraHelper.Instance.ScanCamera;

            // The cameras render the whole screen, and the rect is read from it.
            var render = new RenderTexture(Screen.width, Screen.height, 20);   //申请RT

            //绑定摄像机
            sceneCam.targetTexture = render;
            // The scene camera renders first and the UI camera then draws into the same texture,
            // so the UI lies over the scene.
            sceneCam.Render();

            uiCam.targetTexture = render;
            uiCam.Render();

            RenderTexture.active = render;  //激活RT

            var image = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);	//申请
            // ReadPixels copies the rect from the active render texture into the lower-left corner
            // of the texture, and Apply then uploads it.
            image.ReadPixels(rect, 0, 0);    //绘制

            image.Apply();

            uiCam.targetTexture = null;
            sceneCam.targetTexture = null;
            RenderTexture.active = null;      //结束激活
            Destroy(render);

            var bytes = image.EncodeToPNG();
            var filename = PathForFile("ScreenShot.png");
            File.WriteAllBytes(filename, bytes); //写入文件

            finish?.Invoke(filename, image);
        }

        public void SetScreenShot(Rect rect, Delegates.NotifierStrTexture2D finish = null)
        {
            StartCoroutine(ScreenShot(rect, finish));
        }

        public IEnumerator ScreenShot(Rect rect, Delegates.NotifierStrTexture2D finish = null)
        {
            yield return new WaitForEndOfFrame();

            var multiply = ScreenUtils.multiplyNum;
            // rect is given unscaled and multiplied by ScreenUtils.multiplyNum. With a factor of
            // 2, a rect at (10,20) sized 100x50 reads a 200x100 block starting at (20,40).
            var image = new Texture2D((int)(rect.width * multiply), (int)(rect.height * multiply), TextureFormat.ARGB32, true);	//申请
            image.ReadPixels(new Rect(rect.x * multiply, rect.y * multiply, image.width, image.height), 0, 0);    //绘制
            image.Apply();

            var bytes = image.EncodeToPNG();
            var filename = PathForFile("ScreenShot.png");
            File.WriteAllBytes(filename, bytes); //写入文件

            finish?.Invoke(filename, image);
        }

        public string PathForFile(string filename)
        {
            string path;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // On iPhone the last five characters of persistentDataPath are dropped, then its
                // last path segment, and Documents is appended to what remains.
                path = Application.persistentDataPath.Substring(0, Application.persistentDataPath.Length - 5);
                path = path.Substring(0, path.LastIndexOf('/'));
                return Path.Combine(Path.Combine(path, "Documents"), filename);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                // On Android the file goes in the parent folder of persistentDataPath; on other
                // platforms it goes in the parent of dataPath.
                path = Application.persistentDataPath;
                path = path.Substring(0, path.LastIndexOf('/'));
                return Path.Combine(path, filename);
            }
            else
            {
                path = Application.dataPath;
                path = path.Substring(0, path.LastIndexOf('/'));
                return Path.Combine(path, filename);
            }
        }

        /// <summary>获取当前时间</summary>
        public string GetCurTime()
        {
            // The parts are joined without zero padding, so the length varies; for example,
            // 9:05:07 contributes 957.
            return (DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString());
        }
    }
}
