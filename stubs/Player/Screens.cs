// Stand-in player: the placeholder screen prefabs of the "gui" bundle (no art: each screen holds
// the named parts its code looks up, the components it gets from them and the fields a scene
// would set), and the building models they reference.
using System.Collections.Generic;
using Fensabex;
using Fensabex.Application.Modules.AboutUs;
using Fensabex.Application.Modules.ARGuide;
using Fensabex.Application.Modules.Build;
using Fensabex.Application.Modules.Help;
using Fensabex.Application.Modules.Main;
using Fensabex.Infrastructure;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace StubPlayer
{
    internal static class Screens
    {
        /// <summary>
        /// Builds the prefabs (outside any scene) and puts them into the "gui" bundle.
        /// </summary>
        public static void Register()
        {
            Engine.BuildAssets(() =>
            {
                foreach (var prefab in new[] { StartGuide(), MainMenu(), YeZiGuide(), ProjectionRoom(), Build(), Selfie(), BuildShare(), ThirdShare(), ARGuide(), AboutUs(), Help() })
                {
                    AssetBundle.RegisterAsset("gui", prefab);
                }
            });
        }

        private static Transform Screen<T>(ShowStyle style = ShowStyle.NoEffect) where T : BaseGui
        {
            var root = Ui.Full(null, typeof(T).Name, typeof(T), typeof(GameObjectRef));
            root.GetComponent<T>().ShowStyle = style;
            return root.transform;
        }

        private static GameObject StartGuide()
        {
            var t = Screen<StartGuideGui>();
            var pages = new[] { "红色椰子寨：琼崖武装总暴动第一枪在这里打响", "走进村庄：导览视频、建筑模型与投影室", "AR导览：扫描展馆里的图片，听椰子姑娘讲故事" };
            var frames = new GameObject[pages.Length];
            for (var i = 0; i < pages.Length; i++)
            {
                frames[i] = Ui.Image(t, "Frame" + i, 0, 0, 750, 1334);
                Ui.Text(frames[i].transform, "Text", pages[i]);
                frames[i].SetActive(i == 0);
            }
            Ui.Button(t, "StartBtn", "开始体验", 0, -450, 300, 90);
            Ui.Image(t, "CurrentBar", -50, -560, 50, 10);
            Ui.Button(t, "NextBtn", "跳过", 300, 600, 120, 60);
            t.GetComponent<StartGuideGui>().FrameArr = frames;
            return t.gameObject;
        }

        private static GameObject MainMenu()
        {
            var t = Screen<MainGui>();
            Ui.Image(t, "Bg", 0, 0, 750, 1334);
            var buttons = new[] { ("GuideBtn", "村庄导览", -170, 150), ("BuildBtn", "建筑模型", 170, 150), ("ARGuideBtn", "AR导览", -170, -150), ("ShowBtn", "投影室", 170, -150) };
            var shakeClip = new AnimationClip { name = "Shake", length = 1.2f, endEvent = "AniCallback" };
            foreach (var (name, label, x, y) in buttons)
            {
                var button = Ui.Button(t, name, label, x, y, 280, 220);
                var shake = button.AddComponent<Animator>();
                shake.clip = shakeClip;
                shake.enabled = false;
                button.AddComponent<MainBtnAni>();
            }
            Ui.Button(t, "FunctionBtn", "菜单", -310, 600, 90, 90);
            Ui.Image(t, "ClosePanelBtn", 0, 0, 750, 1334).transform.localScale = Vector3.zero;
            Ui.Node(t, "FunctionStartPos", -625);
            Ui.Node(t, "FunctionPos", -125);
            var panel = Ui.Image(t, "FunctionPanel", -625, 0, 500, 1334).transform;
            Ui.Button(panel, "FunctionPanelBtn", "收起", 180, 600, 90, 90);
            Ui.Button(panel, "AboutBtn", "关于我们", 0, 300);
            Ui.Button(panel, "HelpBtn", "使用帮助", 0, 180);
            return t.gameObject;
        }

        /// <summary>
        /// The video panel of QtVideoPlayer; its two position markers go beside it.
        /// </summary>
        private static void VideoPanel(Transform parent)
        {
            var start = Ui.Node(parent, "StartVideoPos", 0, 200).transform;
            var full = Ui.Node(parent, "VidoFullStartPos", 0, 0).transform;
            var go = Ui.Node(parent, "QtVideoPlayer", 0, 200, 750, 422, typeof(RawImage), typeof(VideoPlayer), typeof(QtVideoPlayer), typeof(GameObjectRef));
            var t = go.transform;
            go.GetComponent<VideoPlayer>().targetTexture = new RenderTexture(750, 422, 0);
            go.GetComponent<VideoPlayer>().renderMode = VideoRenderMode.RenderTexture;
            Ui.Image(t, "Bg", 0, 0, 1334, 750);
            var mask = Ui.Image(t, "PlayMask", 0, 0, 750, 422).transform;
            Ui.Button(mask, "PlayBtn", "播放", 0, 0, 120, 120);
            Ui.Hidden(Ui.Button(t, "Pause", "暂停", -320, -180, 60, 60));
            Ui.Text(t, "CurrentTime", "00:00", -250, -180);
            Ui.Text(t, "MaxTime", "", 200, -180);
            Ui.Node(t, "ProgressBar", 0, -160, 500, 10, typeof(Slider));
            Ui.Button(t, "Voice", "静音", 260, -180, 60, 60);
            var fullScreen = Ui.Node(t, "FullScreen", 320, -180, 60, 60, typeof(QtButton)).GetComponent<QtButton>();
            fullScreen.ActiveImage = Ui.Image(fullScreen.transform, "Enter", 0, 0, 60, 60).GetComponent<Image>();
            fullScreen.InactiveImage = Ui.Image(fullScreen.transform, "Exit", 0, 0, 60, 60).GetComponent<Image>();
            fullScreen.Text = Ui.Text(fullScreen.transform, "Text", "全屏");
            var player = go.GetComponent<QtVideoPlayer>();
            player.mVideoCanvas = parent.gameObject;
            player.StartVideoPos = start;
            player.VidoFullStartPos = full;
        }

        private static GameObject YeZiGuide()
        {
            var t = Screen<YeZiGuideGui>();
            var places = new[] { ("主题雕塑", -200, 300), ("村委会服务综合楼", 150, 150), ("沿河步行栈道", -150, -100), ("街居风貌", 180, -300) };
            var labels = new List<GameObject>();
            foreach (var (name, x, y) in places)
            {
                labels.Add(Ui.Button(t, name, name, x, y, 260, 60));
            }
            t.GetComponent<YeZiGuideGui>().PlaceNames = labels.ToArray();
            Ui.Image(t, "Guider", -250, -500, 200, 300);
            var guide = Ui.Image(t, "Guide", 0, 0, 750, 1334).transform;
            Ui.Text(guide, "Text", "点击地图上的地点，观看导览视频");
            Ui.Button(t, "Back", "返回", -300, 600);
            Ui.Hidden(Ui.Image(t, "VideoBg", 0, 0, 750, 1334));
            VideoPanel(t);
            t.Find("QtVideoPlayer").gameObject.SetActive(false);
            return t.gameObject;
        }

        private static GameObject ProjectionRoom()
        {
            var t = Screen<ProjectionRoomGui>();
            Ui.Button(t, "Back", "返回", -300, 600);
            Ui.Node(t, "Combat", -150, 480, 200, 60, typeof(Toggle));
            Ui.Text(t.Find("Combat"), "Text", "战斗故事");
            var lists = new[] { ("Content1", "CombatItem", 200), ("Content2", "CocoItem", -300) };
            foreach (var (name, item, y) in lists)
            {
                var list = Ui.Node(t, name, 0, y, 750, 400, typeof(ItemList)).GetComponent<ItemList>();
                list.ItemTemplate = Ui.Image(null, item, 0, 0, 300, 170, typeof(VideoImage));
            }
            var video = Ui.Hidden(Ui.Full(t, "VideoObj")).transform;
            Ui.Image(video, "VideoBg", 0, 0, 750, 1334);
            VideoPanel(video);
            return t.gameObject;
        }

        private static GameObject Build()
        {
            var t = Screen<BuildGui>();
            t.gameObject.AddComponent<AudioHelper>();
            Ui.Button(t, "BackBtn", "返回", -300, 600);
            Ui.Button(t, "HelpBtn", "帮助", 300, 600);
            Ui.Node(t, "Models", 0, 100);
            Ui.Image(Ui.Node(t, "Centers", 0, 100).transform, "Center", 0, 0, 20, 20);
            var title = Ui.Node(t, "TitlePlane", 0, 450, 700, 200).transform;
            var rows = new[] { ("Title", "TitleTxt", 60), ("Height", "HeightTxt", 0), ("Area", "AreaTxt", -60) };
            foreach (var (label, value, y) in rows)
            {
                Ui.Text(title, label, "", -200, y);
                Ui.Text(title, value, "", 100, y);
            }
            Ui.Button(t, "Build1", "雕塑", -220, -450);
            Ui.Button(t, "Build2", "综合楼", 0, -450);
            Ui.Button(t, "Build3", "书屋", 220, -450);
            Ui.Image(t, "SelectBuild", -220, -450, 170, 70);
            Ui.Button(t, "SelfieBtn", "合影", -300, -600);
            Ui.Button(t, "ResetBtn", "复位", -100, -600);
            Ui.Button(t, "RotateBtn", "旋转", 100, -600);
            Ui.Button(t, "PhotoBtn", "拍照", 300, -600);
            Ui.Node(t, "SelfieGui");
            var guide = Ui.Hidden(Ui.Image(t, "GuidePlane", 0, 0, 750, 1334)).transform;
            Ui.Text(guide, "Text", "单指拖动模型，双指缩放和旋转，按住模型听讲解");
            var models = new List<GameObject>();
            for (var i = 0; i < 3; i++)
            {
                var model = new GameObject("BuildModel" + i, typeof(Animator));
                new GameObject("Mesh", typeof(MeshRenderer)).transform.SetParent(model.transform, false);
                models.Add(model);
            }
            t.GetComponent<BuildGui>().ModelObjs = models;
            return t.gameObject;
        }

        private static GameObject Selfie()
        {
            var t = Ui.Full(null, "SelfieGui", typeof(SelfieGui), typeof(GameObjectRef)).transform;
            Ui.Button(t, "BackBtn", "返回", -300, 600);
            Ui.Button(t, "NextBtn", "换一个", 300, -450);
            var display = Ui.Node(t, "CircleDisplay", 0, 0).transform;
            for (var i = 0; i < 3; i++)
            {
                var pose = Ui.Image(display, "Pose" + i, 0, 0, 600, 900).transform;
                Ui.Text(pose, "Tip", $"合影站位 {i + 1}：站到框里，点击隐藏提示");
            }
            return t.gameObject;
        }

        private static GameObject BuildShare()
        {
            var t = Screen<BuildShareGui>();
            Ui.Image(t, "ShareBG", 0, 0, 450, 801);
            Ui.Image(t, "WXIcon", 0, -300, 80, 80);
            Ui.Text(Ui.Image(t, "DownloadBtn", -250, -560, 160, 64).transform, "DownloadTxt", "保存");
            Ui.Button(t, "ShareWXBtn", "微信", -90, -560);
            Ui.Button(t, "ShareWXCBtn", "朋友圈", 70, -560);
            Ui.Button(t, "ShareQQBtn", "QQ", 230, -560);
            Ui.Button(t, "ShareWBBtn", "微博", 230, -480);
            Ui.Button(t, "BackBtn", "返回", -300, 600);
            return t.gameObject;
        }

        private static GameObject ThirdShare()
        {
            var t = Ui.Full(null, "ThirdShareGui", typeof(ThirdShareGui), typeof(GameObjectRef)).transform;
            Ui.Image(t, "CloseBG", 0, 0, 750, 1334);
            var center = Ui.Image(t, "Center", 0, -500, 750, 300).transform;
            var targets = new[] { ("ShareWX", "微信"), ("ShareQQ", "QQ"), ("ShareWEIBO", "微博"), ("ShareQZone", "QQ空间"), ("ShareMoments", "朋友圈") };
            for (var i = 0; i < targets.Length; i++)
            {
                Ui.Button(center, targets[i].Item1, targets[i].Item2, -300 + i * 150, 0, 120, 120);
            }
            return t.gameObject;
        }

        private static GameObject ARGuide()
        {
            var t = Screen<ARGuideGui>();
            Ui.Button(t, "BackBtn", "返回", -300, 600);
            var light = Ui.Image(t, "LightBtn", 300, 600, 160, 64).transform;
            Ui.Image(light, "Off", 0, 0, 60, 60);
            Ui.Text(light, "Text", "闪光灯");
            Ui.Button(t, "HelpBtn", "帮助", 300, 480);
            Ui.Button(t, "RefreshBtn", "重新扫描", 300, -600);
            Ui.Image(Ui.Image(t, "Scan", 0, -450, 120, 120).transform, "Searching", 0, 0, 120, 120);
            Ui.Image(Ui.Image(t, "ScanEffect", 0, 0, 600, 600).transform, "Line", 0, 70, 600, 4);
            var player = Ui.Node(t, "ARVideoPlayer", 0, 0, 0, 0, typeof(VideoPlayer)).GetComponent<VideoPlayer>();
            player.targetTexture = new RenderTexture(1280, 720, 0);
            Ui.Hidden(Ui.Node(t, "VideoCanvas", 0, 0, 750, 1334, typeof(RawImage)));
            var models = Ui.Node(t, "Models", 0, -200, 750, 600, typeof(AudioHelper)).transform;
            Ui.Image(models, "GirdsModel", -200, 0, 300, 500);
            Ui.Image(models, "smt", 200, 100, 300, 200);
            Ui.Node(models, "ModelTxt", 100, -250, 500, 200, typeof(Text), typeof(TalkText));
            var help = Ui.Image(t, "HelpPlane", 0, 0, 750, 1334).transform;
            Ui.Text(help, "Text", "对准展馆里的图片扫描，观看视频或听椰子姑娘讲解");
            Ui.Button(help, "CloseBtn", "知道了", 0, -400);
            return t.gameObject;
        }

        private static GameObject AboutUs()
        {
            var t = Screen<AboutUsGui>(ShowStyle.PopMiddle);
            Ui.Text(t, "Text", "红色椰子寨展馆导览", 0, 300);
            Ui.Button(t, "Phone", "010-00000000", 0, 0, 300);
            Ui.Button(t, "Web", "www.studio.example", 0, -100, 300);
            Ui.Button(t, "BackBtn", "返回", -300, 600);
            return t.gameObject;
        }

        private static GameObject Help()
        {
            var t = Screen<HelpGui>(ShowStyle.PopMiddle);
            Ui.Text(t, "Text", "点击首页按钮进入各个展区；AR导览需对准展馆图片", 0, 200);
            Ui.Button(t, "BackBtn", "返回", -300, 600);
            return t.gameObject;
        }
    }
}
