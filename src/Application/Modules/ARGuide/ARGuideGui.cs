/*
 * AR guide screen. It plays a video on each recognized image target; for one special target it
 * shows an animated guide model with timed speech texts instead. Init wires the buttons and
 * subscribes to every ImageTargetController under the ImageTargets object, and OnTrackFound and
 * OnTrackLost then switch between video and model. A video renders onto the target's first child
 * mesh while the target is tracked, and onto a full-screen canvas after it is lost. preUrl keeps a
 * re-found target from restarting its clip. The model's speech runs as a chain of borrowed timers
 * that OnStartTimer and OnTimer advance until the texts run out.
 */
using DG.Tweening;
using Fensabex.Infrastructure;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using Vuforia;
using UnityEngine.Networking;
using Fensabex.Application.Common;
using System;
using UniRx;

namespace Fensabex.Application.Modules.ARGuide
{
    public class ARGuideGui : BaseArScanGui
    {
        private GameObject backBtn;
        private GameObject closeBtn;
        private GameObject helpBtn;
        private GameObject helpPlane;
        private GameObject lightBtn;
        private GameObject refreshBtn;
        private GameObject scanEffect;
        private GameObject scanLine;
        private Image scan;

        /// <summary>
        /// Stays true until the first Open, so the help panel appears by itself only once.
        /// </summary>
        private bool isFirst = true;
        private bool isHelp;
        private bool isLight;

        private List<ImageTargetController> arController;

        private VideoPlayer videoPlayer;
        private GameObject videoCanvas;

        /// <summary>
        /// File name of the clip last started. While it is empty, the next found target always
        /// loads its clip.
        /// </summary>
        private string preUrl = "";

        private Text girlsTxt;
        private GameObject models;
        private GameObject girdsModel;
        private GameObject smtPlayer;
        /// <summary>
        /// Read with modelTimes after its increment, so only indexes 1 to 4 serve as durations.
        /// </summary>
        private readonly float[] modelTxtTimes = { 0, 7, 32, 24, 15 };//第一段话倒计时为0
        /// <summary>
        /// The four texts are shown in order; text i-1 is paired with duration i.
        /// </summary>
        private readonly string[] modelTxts = { "大家好，欢迎来到椰子寨美丽红色乡村，我是椰子姑娘！", "椰子寨村是一个拥有悠久历史文化传统和具备优越的区域旅游环境的行政村。1927年9月底，中共琼崖特委选择在椰子寨打响了琼崖武装总暴动第一枪。在2001年椰子寨村就被确定为琼海市第一批打造的文明生态村之一。", "为纪念建军及椰子寨战斗90周年，琼海市委市政府2017年对椰子寨村进行整村建设，建设内容包括：村委会服务综合楼、主题雕塑、沿河步行栈道、街居风貌等。" , "下面请大家，打开“红色椰子寨app”点击AR 导览，扫描展馆内4幅图，就可以立即体验哦！" };
        private Timer timer;//对话用的计时器
        private Timer scanTimer;//扫描效果的计时器
        /// <summary>
        /// Step counter for the speech chain. It is reset to 0 when the model appears and raised by
        /// each OnStartTimer call.
        /// </summary>
        private int modelTimes;//模式设置的计数器

        public override void Init()
        {
            base.Init();

            GameObjectRef gameObjectRef = GetComponent<GameObjectRef>();

            backBtn = gameObjectRef["BackBtn"].gameObject;
            lightBtn = gameObjectRef["LightBtn"].gameObject;
            helpBtn = gameObjectRef["HelpBtn"].gameObject;
            closeBtn = gameObjectRef["CloseBtn"].gameObject;
            helpPlane = gameObjectRef["HelpPlane"].gameObject;
            scan = gameObjectRef["Scan"].GetComponent<Image>();
            refreshBtn = gameObjectRef["RefreshBtn"].gameObject;
            videoPlayer = gameObjectRef["ARVideoPlayer"].GetComponent<VideoPlayer>();
            // Starts in MaterialOverride so video draws on a target's mesh; OnTrackLost switches
            // to RenderTexture.
            videoPlayer.renderMode = VideoRenderMode.MaterialOverride;
            videoCanvas = gameObjectRef["VideoCanvas"];

            models = gameObjectRef["Models"];
            models.SetActive(false);
            girdsModel = gameObjectRef["GirdsModel"];
            girdsModel.SetActive(false);
            smtPlayer = gameObjectRef["smt"];
            smtPlayer.SetActive(false);
            girlsTxt = gameObjectRef["ModelTxt"].GetComponent<Text>();
            scanEffect = gameObjectRef["ScanEffect"].gameObject;
            scanLine = gameObjectRef["Line"].gameObject;

            EventTriggerListener.Get(backBtn).OnClick += BackBtn_OnClick;
            EventTriggerListener.Get(closeBtn).OnClick += CloseBtn_OnClick;
            EventTriggerListener.Get(helpBtn).OnClick += HelpBtn_OnClick;
            EventTriggerListener.Get(lightBtn).OnClick += LightBtn_OnClick;
            EventTriggerListener.Get(refreshBtn).OnClick += RefrashBtn_OnClick;

            // Subscribes to the targets, then shows the idle scan icon and starts the endless
            // scan-line animation.
            ImageTrackFound();
            SetABIcon(scan, false);
            LineEffect();

            isFirst = true;
        }
        //初始化寻找的物体和方法
        void ImageTrackFound()
        {
            // Takes each direct child of the scene object ImageTargets in child order, so
            // arController[i] is always the controller just added.
            arController = new List<ImageTargetController>();

            Transform imageTarget = GameObject.Find("ImageTargets").transform;

            for (int i = 0; i < imageTarget.childCount; i++)
            {
                arController.Add(imageTarget.GetChild(i).GetComponent<ImageTargetController>());
                arController[i].TrackFound += OnTrackFound;
                arController[i].TrackLost += OnTrackLost;

            }

        }
        //识别图片，极端不同的方法
        void OnTrackFound(Transform tran, string name)
        {
            // The handlers stay subscribed for the component's lifetime, so events are ignored
            // while this screen is hidden.
            if (gameObject && gameObject.activeSelf)
            {
                helpPlane.SetActive(false);
                // yezizhai5 is the one target that shows the guide model; every other name plays a
                // video.
                if (name != "yezizhai5")//判断对应影片
                {
                    // A video target found while the model shows tears the model down: it hides
                    // the model, stops its audio and halts both speech timers.
                    if (girdsModel && girdsModel.gameObject.activeSelf)
                    {
                        models.SetActive(false);
                        girdsModel.SetActive(false);
                        smtPlayer.SetActive(false);
                        models.GetComponent<AudioHelper>().Stop();
                        timer?.Stop();
                        scanTimer?.Stop();
                    }
                    if (videoCanvas.gameObject.activeSelf)
                    {
                        videoCanvas.gameObject.SetActive(false);
                    }
                    // Maps names to clips: yezizhai1 matches exactly, any name starting with
                    // yezizhai2 shares one clip, and other names add .mp4, so yezizhai3 plays
                    // yezizhai3.mp4.
                    if (name == "yezizhai1")
                    {
                        SetUrlAndPlay("yezizhai1.mp4", tran);
                    }
                    else if (name.StartsWith("yezizhai2"))
                    {
                        SetUrlAndPlay("yezizhai2.mp4", tran);
                    }
                    else
                    {
                        SetUrlAndPlay(name + ".mp4", tran);
                    }

                }
                else
                {
                    if (videoPlayer && videoPlayer.isPlaying)
                    {
                        videoPlayer.Stop();
                    }
                    // The stopped clip is forgotten, so its picture plays it again when seen next.
                    preUrl = "";
                    if (videoCanvas.gameObject.activeSelf)
                    {
                        videoCanvas.gameObject.SetActive(false);
                    }
                    // A model already showing is left running so its speech does not restart; this
                    // return also skips the icon update below.
                    if (models.gameObject.activeSelf)
                    {
                        return;
                    }
                    models.SetActive(true);
                    models.GetComponent<AudioHelper>().Play("Girls");
                    girdsModel.SetActive(true);
                    smtPlayer.SetActive(false);

                    // Restarts the speech chain from the first text.
                    modelTimes = 0;
                    OnStartTimer();

                }
                // Marks the scan icon as found and hides the scanning effect until a refresh
                // resets both.
                SetABIcon(scan, true);
                scanEffect.gameObject.SetActive(false);
            }

        }
        //丢失识别
        void OnTrackLost(Transform tran, string name)
        {
            if (gameObject && gameObject.activeSelf)
            {

                // A playing clip whose target is lost moves to the full-screen canvas instead of
                // stopping; finding a target for the same clip moves it back onto that target's
                // mesh.
                if (name != "yezizhai5" && videoPlayer.isPlaying)
                {
                    if (!videoCanvas.gameObject.activeSelf)
                    {
                        videoCanvas.gameObject.SetActive(true);
                    }
                    videoPlayer.renderMode = VideoRenderMode.RenderTexture;
                    videoPlayer.aspectRatio = VideoAspectRatio.FitInside;
                }
            }
        }

        public void SetUrlAndPlay(string url, Transform tran)
        {
            // For the same clip nothing reloads; if it is still playing, its output returns to the
            // new target's mesh, for example after being shown on the canvas.
            if (url == preUrl)
            {
                if (videoPlayer.isPlaying)
                {
                    videoPlayer.renderMode = VideoRenderMode.MaterialOverride;
                    videoPlayer.targetMaterialRenderer = tran.GetChild(0).GetComponent<MeshRenderer>();
                }
                return;
            }
            // Open, the refresh button and the guide picture clear preUrl, so the same picture
            // reloads its clip after any of them.
            preUrl = url;
            StartCoroutine(SetVideo(url, tran));
        }

        private IEnumerator SetVideo(string url, Transform tran)
        {
            // Hides the mesh and clears the old frame, so the previous clip's picture is not seen
            // while the new one prepares.
            tran.GetChild(0).gameObject.SetActive(false);
            videoPlayer.targetTexture.Release();
            videoPlayer.renderMode = VideoRenderMode.MaterialOverride;
            videoPlayer.targetMaterialRenderer = tran.GetChild(0).GetComponent<MeshRenderer>();

            string videoUrl = ResourceService.Instance.GetVideoUrl(url);
            videoPlayer.url = videoUrl;
            videoPlayer.Prepare();

            // Polls once per frame until preparation completes; the mesh is shown again only after
            // Play.
            while (!videoPlayer.isPrepared)
            {
                yield return null;
            }

            videoPlayer.Play();

            videoPlayer.targetMaterialRenderer.enabled = true;
            tran.GetChild(0).gameObject.SetActive(true);
        }
        private void OnStartTimer()
        {
            // Returns the previous speech timer to the pool before borrowing a new one, so at most
            // one speech timer is held at a time.
            if (timer != null)
            {
                TimerService.Instance.ReturnTimer(timer);
                timer = null;
            }
            // On the fourth call (modelTimes is 3 before the increment), a separate scanTimer
            // borrowed with 4 is started; when it fires it reveals smtPlayer.
            if (modelTimes == 3)
            {
                if (scanTimer != null)
                {
                    TimerService.Instance.ReturnTimer(scanTimer);
                    scanTimer = null;
                }
                scanTimer = TimerService.Instance.BorrowTimer(4);
                scanTimer.onTimer += OnDisplayScan;
                scanTimer.Play();
            }
            modelTimes += 1;
            // Trace: calls 1 to 4 raise modelTimes to 1 through 4 and show texts 0 to 3 for
            // durations 7, 32, 24 and 15.
            if (modelTimes < modelTxtTimes.Length)
            {
                girlsTxt.GetComponent<TalkText>().SetTalkText(modelTxts[modelTimes - 1], modelTxtTimes[modelTimes]);
                timer = TimerService.Instance.BorrowTimer(modelTxtTimes[modelTimes]);
                timer.onTimer += OnTimer;
                timer.Play();
            }

        }
        private void OnTimer()
        {
            // When modelTimes reaches 4, the last text's timer has fired: the scan icon resets and
            // the model hides, ending the chain. Otherwise the next step starts.
            if (modelTimes >= modelTxtTimes.Length - 1)
            {
                SetABIcon(scan, false);

                models.SetActive(false);
                girdsModel.SetActive(false);
                smtPlayer.SetActive(false);
                return;
            }
            OnStartTimer();
        }
        private void OnDisplayScan()
        {
            smtPlayer.SetActive(true);
        }
        public void SetABIcon(Image image, bool isSub)
        {
            // Hides the image's first child when isSub is true and shows it when false; the scan
            // icon and the light button both toggle this way.
            image.transform.GetChild(0).gameObject.SetActive(!isSub);
        }

        public override void Open()
        {
            base.Open();
            isHelp = true;
            isLight = false;
            SetABIcon(lightBtn.GetComponent<Image>(), isLight);
            // The torch is switched off on every Open, matching isLight.
            CameraDevice.Instance.SetFlashTorchMode(isLight);
            preUrl = "";

            // The help panel opens only on the first Open after Init.
            helpPlane.SetActive(isFirst);
            if (isFirst)
            {
                isFirst = !isFirst;
            }

            models.SetActive(false);
            girdsModel.SetActive(false);

            OpenCameraDevice();
            SetFoundTrackTimer();

        }
        private void SetFoundTrackTimer()
        {
            for (int i = 0; i < arController.Count; i++)
            {
                arController[i].SetFoundTime();
            }
        }
        private void SetCloseTrackTimer()
        {
            for (int i = 0; i < arController.Count; i++)
            {
                arController[i].CloseFound();
            }
        }
        private void BackBtn_OnClick(GameObject obj)
        {
            // Leaving returns both timers to the pool and turns the torch off through the same
            // toggle. It then runs refresh to stop any video and model before navigating back.
            if (timer != null)
            {
                TimerService.Instance.ReturnTimer(timer);
                timer = null;
            }            
            if (scanTimer != null)
            {
                TimerService.Instance.ReturnTimer(scanTimer);
                scanTimer = null;
            }
            if (isLight)
            {
                LightBtn_OnClick(null);
            }
            RefrashBtn_OnClick(null);
            SetCloseTrackTimer();
            CloseCameraDevice();
            GuiManager.Instance.Back();
        }
        private void CloseBtn_OnClick(GameObject obj)
        {

            isHelp = false;
            helpPlane.SetActive(isHelp);
        }
        private void HelpBtn_OnClick(GameObject obj)
        {
            // Toggles from the panel's actual visibility rather than from isHelp, so changes made
            // by Open or CloseHelp are respected.
            isHelp = !helpPlane.activeSelf;
            helpPlane.SetActive(isHelp);
        }
        /// <summary>
        /// Returns the screen to scanning: the icon goes back to idle and the scan effect shows.
        /// Any playing video is stopped with its mesh hidden and frame cleared, the canvas is
        /// hidden, and a showing model is torn down as in OnTrackFound.
        /// </summary>
        private void RefrashBtn_OnClick(GameObject obj)
        {

            preUrl = "";
            SetABIcon(scan, false);
            scanEffect.gameObject.SetActive(true);
            if (videoPlayer && videoPlayer.isPlaying)
            {

                videoPlayer.targetMaterialRenderer.enabled = false;
                videoPlayer.targetTexture.Release();
                videoPlayer.Stop();


            }
            if (videoCanvas.gameObject.activeSelf)
            {

                videoCanvas.gameObject.SetActive(false);
            }
            if (girdsModel && girdsModel.gameObject.activeSelf)
            {
                models.SetActive(false);
                girdsModel.SetActive(false);
                smtPlayer.SetActive(false);
                models.GetComponent<AudioHelper>().Stop();
                timer?.Stop();
                scanTimer?.Stop();
            }
        }
        private void LightBtn_OnClick(GameObject obj)
        {
            isLight = !isLight;
            SetABIcon(lightBtn.GetComponent<Image>(), isLight);
            CameraDevice.Instance.SetFlashTorchMode(isLight);
        }
        public void CloseCameraDevice()
        {
        }
        public void OpenCameraDevice()
        {
            CameraHelper.Instance.SetScan(true);
        }
        //ar光效
        private void LineEffect()
        {
            // Moves the scan line to local Y -70 over one second and back, endlessly (-1 loops,
            // yoyo).
            scanLine.transform.DOLocalMoveY(-70f, 1f).SetLoops(-1, LoopType.Yoyo);
        }
        /// <summary>
        /// Reads the panel itself, so the answer agrees with HelpBtn_OnClick and CloseHelp.
        /// </summary>
        public bool IsHelp()
        {
            return helpPlane.activeSelf;
        }
        public void CloseHelp()
        {
            helpPlane.SetActive(false);
        }
    }
}
