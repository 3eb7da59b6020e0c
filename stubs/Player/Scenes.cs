// Stand-in player: the app's scenes (KernelScene, Startup, CheckForUpdates, Main) as builders,
// since Unity scene files can't be had here; and the content the phone's app package holds
// (StreamingAssets with blank placeholder bundles and image-target pictures, the bundles' assets).
using System.IO;
using Fensabex;
using Fensabex.Application.Common;
using Fensabex.Infrastructure;
using TaldeTec;
using uFrame.Kernel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

namespace StubPlayer
{
    internal static class Scenes
    {
        public static readonly string[] Bundles = { "gui", "audios", "main" };

        /// <summary>
        /// Writes StreamingAssets and registers the scenes and the bundles' assets.
        /// </summary>
        public static void Install()
        {
            // Files are written into StreamingAssets at run time here, whereas a Unity build fills
            // that folder at build time, and on Android it lies inside the .apk, where File cannot
            // write.
            WriteStreamingAssets();
            // Scenes are registered as builder methods; Unity's SceneManager has no Register and
            // loads the scenes listed in the build settings.
            SceneManager.Register("KernelScene", KernelScene);
            SceneManager.Register("Startup", StartupScene);
            SceneManager.Register("CheckForUpdates", CheckForUpdatesScene);
            SceneManager.Register("Main", MainScene);
            Screens.Register();
            var clips = new[] { ("Girls", 80), ("Build0", 15), ("Build1", 12), ("Build2", 10) };
            foreach (var (name, seconds) in clips)
            {
                AssetBundle.RegisterAsset("audios", AudioClip.Create(name, seconds * 22050, 1, 22050, false));
            }
        }

        /// <summary>
        /// Blank placeholder bundle files (each with its .manifest) under AssetBundles/Android/,
        /// the list AbInfos.json made by the app's own generator, and blank target pictures.
        /// </summary>
        private static void WriteStreamingAssets()
        {
            var folder = Directory.CreateDirectory(Path.Combine(UnityEngine.Application.streamingAssetsPath, "AssetBundles", "Android")).FullName;
            var sizes = new[] { ("Android", 2048), ("gui", 196608), ("audios", 131072), ("main", 65536) };
            foreach (var (name, size) in sizes)
            {
                var bytes = new byte[size];
                // These files hold only a label followed by zeros, not a real bundle format, so
                // Unity's AssetBundle.LoadFromFile would fail on them; the stub's
                // AssetBundle.RegisterAsset supplies the bundles' assets instead.
                System.Text.Encoding.ASCII.GetBytes("placeholder asset bundle " + name).CopyTo(bytes, 0);
                File.WriteAllBytes(Path.Combine(folder, name), bytes);
                // The manifest holds only the version line and the bundle name, whereas Unity's
                // build also writes the CRC, hashes, assets and dependencies.
                File.WriteAllText(Path.Combine(folder, name + ".manifest"), "ManifestFileVersion: 0\nAssetBundle: " + name + "\n");
            }
            AbFileInfoGenerator.Generate(folder, "AbInfos.json");
            var targets = Directory.CreateDirectory(Path.Combine(UnityEngine.Application.streamingAssetsPath, "ImageTargets")).FullName;
            for (var i = 1; i <= 5; i++)
            {
                File.WriteAllBytes(Path.Combine(targets, $"yezizhai{i}.png"), new Texture2D(64, 64).EncodeToPNG());
            }
        }

        private static GameObject Child(Transform parent, string name, params System.Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent, false);
            return go;
        }

        private static void KernelScene()
        {
            var kernel = new GameObject("uFrameKernel", typeof(uFrameKernel)).transform;
            Child(kernel, "CommonLoader", typeof(CommonLoader));
            Child(kernel, "StartupLoader", typeof(StartupLoader));
            Child(kernel, "CheckForUpdatesLoader", typeof(CheckForUpdatesLoader));
            Child(kernel, "MainLoader", typeof(MainLoader));
            foreach (var service in new[] { typeof(RestService), typeof(InitService), typeof(ResourceService), typeof(CaptureScreenService), typeof(TimerService), typeof(ShareService) })
            {
                Child(kernel, service.Name, service);
            }
        }

        /// <summary>
        /// The screen's canvas: 750 x 1334 around the screen's centre, one world unit a pixel.
        /// </summary>
        private static Transform Canvas(params System.Type[] components)
        {
            var canvas = Ui.Full(null, "Canvas", typeof(Canvas));
            foreach (var type in components)
            {
                canvas.AddComponent(type);
            }
            canvas.transform.position = new Vector3(375, 667, 0);
            return canvas.transform;
        }

        private static void StartupScene()
        {
            new GameObject("Startup", typeof(Startup));
            var gui = Ui.Full(Canvas(), "StartupGui", typeof(StartupGui)).GetComponent<StartupGui>();
            gui.Logo = Ui.Image(gui.transform, "Logo", 0, 100, 300, 300).GetComponent<Image>();
            gui.Text = Ui.Image(gui.transform, "Text", 0, -200, 500, 80).GetComponent<Image>();
        }

        private static void CheckForUpdatesScene()
        {
            var root = new GameObject("CheckForUpdates", typeof(CheckForUpdates), typeof(CheckNetwork), typeof(InitAssetBundles));
            var canvas = Canvas();
            var loading = Ui.Full(canvas, "LoadingGui", typeof(LoadingGui), typeof(GameObjectRef)).transform;
            var progress = Ui.Image(loading, "Progress", 0, -400, 600, 20, typeof(Slider)).transform;
            Ui.Node(progress, "FillLeft", -300);
            Ui.Node(progress, "FillRight", 300);
            Ui.Node(progress, "Left", -280, 40);
            Ui.Node(progress, "Right", 280, 40);
            Ui.Text(progress, "ProgressNum", "0%");
            Ui.Hidden(Ui.Text(loading, "Complete", "更新完成", 0, -340).gameObject);
            var error = Ui.Hidden(Ui.Image(canvas, "NetErrorGui", 0, 0, 600, 400, typeof(NetErrorGui), typeof(GameObjectRef))).transform;
            Ui.Text(error, "Text", "网络异常，请检查网络", 0, 80);
            Ui.Button(error, "Retry", "重试", -120, -100);
            Ui.Button(error, "Cancle", "取消", 120, -100);
            root.GetComponent<CheckNetwork>().NetErrorGui = error.GetComponent<NetErrorGui>();
        }

        private static void MainScene()
        {
            new GameObject("Main", typeof(Main));
            var canvas = Canvas(typeof(GuiManager), typeof(UIStarter), typeof(BackKey));
            Ui.Text(canvas, "Banner", "红色椰子寨", 0, 640).gameObject.AddComponent<HideWhenEnterArScanMode>();
            Ui.Full(canvas, "Normal");
            Ui.Full(canvas, "Overlay");

            var toast = Ui.Image(canvas, "Toast", 0, -450, 400, 80, typeof(Toast)).GetComponent<Toast>();
            Ui.Set(toast, "displayText", Ui.Text(toast.transform, "Text", ""));
            Ui.Set(toast, "mGuideGo", Ui.Hidden(Ui.Node(toast.transform, "Guide")));

            var tips = Ui.Node(canvas, "TipManager", 0, 0, 0, 0, typeof(TipManager)).GetComponent<TipManager>();
            var pop = Ui.Image(tips.transform, "ShowPop", 0, 0, 600, 360, typeof(ShowPop)).GetComponent<ShowPop>();
            Ui.Set(pop, "displayText", Ui.Text(pop.transform, "Message", "", 0, 80));
            var ok = Ui.Button(pop.transform, "OkBtn", "", 120, -100);
            var cancel = Ui.Button(pop.transform, "CancleBtn", "", -120, -100);
            Ui.Set(pop, "okBtn", ok);
            Ui.Set(pop, "okText", ok.GetComponentInChildren<Text>(true));
            Ui.Set(pop, "cancleBtn", cancel);
            Ui.Set(pop, "cancleText", cancel.GetComponentInChildren<Text>(true));
            tips.showpop = pop;

            var cameras = new GameObject("CameraHelper", typeof(CameraHelper)).GetComponent<CameraHelper>();
            var ui = Child(cameras.transform, "UiCamera", typeof(Camera));
            ui.tag = "MainCamera";
            ui.transform.position = new Vector3(375, 667, -1000);
            ui.GetComponent<Camera>().orthographic = true;
            ui.GetComponent<Camera>().orthographicSize = 667;
            var scan = Ui.Hidden(Child(cameras.transform, "ScanCamera", typeof(Camera), typeof(VuforiaBehaviour)));
            cameras.UiCamera = ui.GetComponent<Camera>();
            cameras.ScanCamera = scan.GetComponent<Camera>();

            new GameObject("ImageCacheService", typeof(ImageCacheService));
            new GameObject("VuforiaInit", typeof(VuforiaInit));
            var tracker = new GameObject("ImageTracker", typeof(easyar.ImageTrackerBehaviour)).GetComponent<easyar.ImageTrackerBehaviour>();
            var targets = new GameObject("ImageTargets").transform;
            for (var i = 1; i <= 5; i++)
            {
                var target = Child(targets, "yezizhai" + i, typeof(ImageTargetController)).GetComponent<ImageTargetController>();
                target.TargetName = "yezizhai" + i;
                target.TargetPath = $"ImageTargets/yezizhai{i}.png";
                target.ImageTracker = tracker;
                Child(target.transform, "Video", typeof(MeshRenderer));
            }
        }
    }
}
