/*
 * Drives an AR building viewer. Three building buttons pick an index, CreateModel shows or
 * instantiates that model under the models container, BuildInfo fills the info labels and
 * ResetModel sets the pose. Init must run before Open, because it resolves every referenced object
 * and wires the click handlers the rest of the class relies on. Photo, selfie, rotate and reset
 * share one handler that branches on the clicked object. A photo hides the selfie controls and
 * centers and captures the screen; FinishShot then restores them, freezes the model and opens
 * BuildShareGui with the texture and this screen, and that screen's back button calls
 * SetMoveModel(true) again.
 */
using Fensabex.Infrastructure;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex.Application.Modules.Build
{
    public class BuildGui : BaseArScanGui
    {
        private GameObject backBtn;
        private GameObject helpBtn;
        private GameObject build1;
        private GameObject build2;
        private GameObject build3;

        private GameObject photoBtn;
        private GameObject selfieBtn;
        private GameObject rotateBtn;
        private GameObject resetBtn;

        private GameObject selfieGuiObj;

        private GameObject guidePlane;

        // 模型容器
        private GameObject models;
        // 中心容器
        private GameObject centers;
        // 相册返回按钮
        private GameObject selfieBackBtn;

        /// <summary>
        /// Prefabs indexed by buildId, so it needs at least three entries for the three building
        /// buttons; the entry at buildId is instantiated the first time that building is chosen.
        /// </summary>
        public List<GameObject> ModelObjs;

        /// <summary>
        /// Lets Open show the guide plane only on the first open after Init.
        /// </summary>
        private bool isFirst = true;

        /// <summary>
        /// Created on the first selfie click and kept afterwards; it is null until then, which is
        /// why every use is null-checked.
        /// </summary>
        private SelfieGui selfieGui;

        //标题容器
        private GameObject titlePlane;
        //标题
        private Text title;
        private Text height;
        private Text area;
        private Text titleTxt;
        private Text heightTxt;
        private Text areaTxt;

        private GameObject SelectBuild;

        /// <summary>
        /// buildId selects the prefab, the model child's name and the audio clip key; selectModel
        /// is the model instance now shown, the one that rotate, reset and SetMoveModel act on.
        /// </summary>
        private int buildId;GameObject selectModel;

        private AudioHelper audioHelper;

        /// <summary>
        /// Name last passed to OnStartPress; it is cleared on Open and on every building switch so
        /// the clip plays again on the next press.
        /// </summary>
        private string preDragName = "";

        /// <summary>
        /// Resolves each named reference through GameObjectRef and subscribes the handlers. All
        /// three building buttons share BuildBtn_OnClick and all four function buttons share
        /// FunctionBtn_OnClick, which tell the senders apart by reference.
        /// </summary>
        public override void Init()
        {
            base.Init();
            GameObjectRef gameObject = GetComponent<GameObjectRef>();
            backBtn = gameObject["BackBtn"].gameObject;
            helpBtn = gameObject["HelpBtn"].gameObject;

            build1 = gameObject["Build1"].gameObject;
            build2 = gameObject["Build2"].gameObject;
            build3 = gameObject["Build3"].gameObject;

            photoBtn = gameObject["PhotoBtn"].gameObject;
            selfieBtn = gameObject["SelfieBtn"].gameObject;
            rotateBtn = gameObject["RotateBtn"].gameObject;
            resetBtn = gameObject["ResetBtn"].gameObject;

            selfieGuiObj = gameObject["SelfieGui"].gameObject;

            guidePlane = gameObject["GuidePlane"].gameObject;

            models = gameObject["Models"].gameObject;
            centers = gameObject["Centers"].gameObject;

            titlePlane = gameObject["TitlePlane"].gameObject;
            title = gameObject["Title"].GetComponent<Text>();
            height = gameObject["Height"].GetComponent<Text>();
            area = gameObject["Area"].GetComponent<Text>();
            titleTxt = gameObject["TitleTxt"].GetComponent<Text>();
            heightTxt = gameObject["HeightTxt"].GetComponent<Text>();
            areaTxt = gameObject["AreaTxt"].GetComponent<Text>();

            SelectBuild = gameObject["SelectBuild"].gameObject;

            audioHelper = this.gameObject.GetComponent<AudioHelper>();

            EventTriggerListener.Get(backBtn).OnClick += BackBtn_OnClick;
            EventTriggerListener.Get(helpBtn).OnClick += HelpBtn_OnClick;

            EventTriggerListener.Get(build1).OnClick += BuildBtn_OnClick;
            EventTriggerListener.Get(build2).OnClick += BuildBtn_OnClick;
            EventTriggerListener.Get(build3).OnClick += BuildBtn_OnClick;

            EventTriggerListener.Get(photoBtn).OnClick += FunctionBtn_OnClick;
            EventTriggerListener.Get(selfieBtn).OnClick += FunctionBtn_OnClick;
            EventTriggerListener.Get(rotateBtn).OnClick += FunctionBtn_OnClick;
            EventTriggerListener.Get(resetBtn).OnClick += FunctionBtn_OnClick;

            EventTriggerListener.Get(guidePlane).OnClick += GuideBtn_OnClick;

            this.isFirst = true;

        }
        /// <summary>
        /// Every open starts on building 0: it shows or creates that model, fills its labels,
        /// resets its pose and moves the SelectBuild highlight onto the first button.
        /// </summary>
        public override void Open()
        {
            base.Open();

            buildId = 0;

            CreateModel();
           
            // 初始化建筑信息
            BuildInfo(buildId);
            // 初始化模型参数

            ResetModel();

            SelectBuild.transform.localPosition = build1.transform.localPosition;

            preDragName = "";

            if (isFirst)
            {
                // Reusing the help handler also disables model manipulation until the guide is
                // tapped away.
                HelpBtn_OnClick(helpBtn);
                isFirst = false;
            }
        }
		
       public  override void Close()
        {
            base.Close();
            // The selfie overlay is hidden on close and the title panel it replaces is shown
            // again, so the next open starts without the overlay.
            if (selfieGui != null)    
            {
                selfieGui.gameObject.SetActive(false);
                titlePlane.SetActive(true);
            }
            guidePlane.SetActive(false);
        }

        /// <summary>
        /// Children of the models container are named by build id. One pass shows the matching
        /// child and hides every other, so only one model stays active. If none matches, the prefab
        /// is instantiated keeping its local transform (SetParent with worldPositionStays false),
        /// named by id and given its manipulation components, so switching back to that building
        /// later reuses the instance.
        /// </summary>
        private void CreateModel()
        {
            // 如果有这个模型就显示 没有创建
            bool isHave = false;
            for (int i = 0; i < models.transform.childCount; i++)
            {
                 if (models.transform.GetChild(i).name == buildId.ToString())
                {
                    isHave = true;
                    models.transform.GetChild(i).gameObject.SetActive(true);
                    selectModel = models.transform.GetChild(i).gameObject;
                }
                else
                {
                    models.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            if (!isHave)
            {
                GameObject obj = GameObject.Instantiate(ModelObjs[buildId]);
                obj.transform.SetParent(models.transform,false);
                obj.name = buildId.ToString();
                selectModel = obj;
                obj.gameObject.AddComponent<FensaBex.Common.ScaleAndRotate>();
                // OnStartPress is handed to DragObject as its StartPressCallBack.
                obj.gameObject.AddComponent<FensaBex.Common.DragObject>().StartPressCallBack = OnStartPress;
                obj.gameObject.AddComponent<FensaBex.Common.DisAnimator>();
                selectModel.transform.localRotation = Quaternion.Euler(-20, 0, 0);
            }
        }


        /// <summary>
        /// Plays the clip keyed by the current building id, e.g. "Build2" for buildId 2, only when
        /// the name differs from the last one, so repeated presses do not restart the audio.
        /// </summary>
        private void OnStartPress(string name)
        {
            if (preDragName!=name)
            {
                audioHelper.PlayAsync("Build" + buildId.ToString());
                preDragName = name;
            }
          
        }

        /// <summary>
        /// Puts the model back at the container origin with uniform scale 30, tilted -20 degrees
        /// about x, then turned a further 20 degrees about its own downward axis. It does nothing
        /// before any model exists.
        /// </summary>
        private void ResetModel()
        {
            if (selectModel != null)
            {
                selectModel.transform.localRotation = Quaternion.Euler(-20, 0, 0);
                selectModel.transform.localPosition = Vector3.zero;
                selectModel.transform.localScale = Vector3.one * 30;
                selectModel.transform.Rotate(Vector3.down * 20f);
            }
        }

        /// <summary>
        /// Turns the scale/rotate and drag components on or off together; those components are
        /// added only by CreateModel.
        /// </summary>
        public void SetMoveModel(bool isenable)
        {
            if (selectModel != null)
            {
                selectModel.gameObject.GetComponent<FensaBex.Common.ScaleAndRotate>().enabled = isenable;
                selectModel.gameObject.GetComponent<FensaBex.Common.DragObject>().enabled = isenable;
            }
        }

        /// <summary>
        /// Stops any playing clip before the screen closes.
        /// </summary>
        private void BackBtn_OnClick(GameObject obj)
        {
            audioHelper.Stop();
            GuiManager.Instance.Close(this);
        }

        /// <summary>
        /// Shows the guide plane above its siblings so it receives the tap, and freezes the model
        /// until GuideBtn_OnClick hides the guide.
        /// </summary>
        private void HelpBtn_OnClick(GameObject obj)
        {
            guidePlane.SetActive(true);
            guidePlane.transform.SetAsLastSibling();
            SetMoveModel(false);
        }

        /// <summary>
        /// Maps the sender to an index; a sender matching none of the three keeps the previous
        /// buildId. Stopping audio and clearing preDragName lets the new building's clip play on
        /// the first press.
        /// </summary>
        private void BuildBtn_OnClick(GameObject obj)
        {
            if (build1 == obj)
            {
                buildId = 0;
            }
            else if (build2 == obj)
            {
                buildId = 1;
            }
            else if (build3 == obj)
            {
                buildId = 2;
            }
            CreateModel();
            BuildInfo(buildId);

            audioHelper.Stop();

            preDragName = "";

            SelectBuild.transform.localPosition = obj.transform.localPosition;

            if (selectModel != null)
            {
                ResetModel();
                // Buildings 1 and 2 get one more 20-degree turn on top of ResetModel's, 40 in
                // total, while building 0 keeps 20. The reset button calls only ResetModel, so
                // after a reset every building is back at 20.
                if (buildId!=0)
                {
                    selectModel.transform.Rotate(Vector3.down * 20f);
                }
                
            }
        }


        /// <summary>
        /// async void because the selfie branch awaits creation of the overlay; the other branches
        /// run synchronously.
        /// </summary>
        private async void FunctionBtn_OnClick(GameObject obj)
        {
            if (photoBtn == obj)
            {
                if (selfieGui != null)
                {
                    // The selfie controls and the centers are hidden so they stay out of the
                    // capture, and FinishShot shows them again.
                    selfieGui.SetCameraDisplay(false);
                }
                // 隐藏中心点
                centers.SetActive(false);
                // Captures the full screen; FinishShot receives the resulting texture.
                TaldeTec.CaptureScreenService.Instance.SetScreenShotMultiCamera(new Rect(0, 0, Screen.width, Screen.height), FinishShot);
            }
            else if (selfieBtn == obj)
            {
                if (selfieGui==null)
                {
                    selfieGui =await  GuiManager.Instance.CreateUIGameObject<SelfieGui>(this.transform);
                    selfieGui.Init();
                    // The overlay's own back button hides it, so the title panel comes back then.
                    EventTriggerListener.Get(selfieGui.GetComponent<GameObjectRef>()["BackBtn"]).OnClick += o => titlePlane.SetActive(true);
                    titlePlane.SetActive(false);
                }
                else
                {
                    // Later clicks toggle the overlay, and the title panel is shown exactly when
                    // the overlay is hidden.
                    selfieGui.gameObject.SetActive(!selfieGui.gameObject.activeSelf);
                    titlePlane.SetActive(!selfieGui.gameObject.activeSelf);
                }
                // 初始化图片
                selfieGui.InitData();
                // This runs after both branches, so every click, even one that hides the overlay,
                // restarts it at the first circle. The overlay is then raised above its siblings,
                // with centers raised above it.
                selfieGui.transform.SetAsLastSibling();
                centers.transform.SetAsLastSibling();
            }
            else if(rotateBtn==obj)
            {
                if (selectModel)
                {
                    // Each click adds 45 degrees about the model's own up axis, so eight clicks
                    // make a full turn.
                    selectModel.transform.Rotate(Vector3.up * 45f);
                }
            }
            else if (resetBtn == obj)
            {
                ResetModel();
            }
            
        }

        /// <summary>
        /// Capture callback: it undoes what the photo branch hid, freezes the model while the share
        /// screen is up, and passes the texture and this screen to that screen; the name argument
        /// is unused.
        /// </summary>
        private void FinishShot(string name,Texture2D texture2D)
        {
            if (selfieGui!=null)
            {
                selfieGui.SetCameraDisplay(true);
            }
            
            // 显示中心点
            centers.SetActive(true);
            SetMoveModel(false);
            GuiManager.Instance.Open<BuildShareGui>(texture2D, this);
        }
        /// <summary>
        /// Tapping the guide plane dismisses it and gives model control back.
        /// </summary>
        private void GuideBtn_OnClick(GameObject obj)
        {
            guidePlane.SetActive(false);
            SetMoveModel(true);
        }

        /// <summary>
        /// 建筑信息
        /// </summary>
        /// <param name="build"></param>
        public void BuildInfo(int build)
        {
            // These locals shadow the label fields. The *Txt locals hold captions and the others
            // hold values, and they are written crosswise below, so captions go to
            // title/height/area and values go to titleTxt/heightTxt/areaTxt. An id outside 0–2
            // leaves all six labels blank.
            string title = "";
            string height = "";
            string area = "";

            string titleTxt = "";
            string heightTxt = "";
            string areatxt = "";

            switch (build)
            {
                case 0:
                    titleTxt = "建筑名称:";
                    heightTxt = "建筑高度:";
                    // Building 0's third caption differs from the one used in the other two cases.
                    areatxt = "建筑主题:";

                    title = "椰子寨战斗主题雕塑";
                    height = "9.23米";
                    area = "旗帜和长枪";

                    break;
                case 1:
                    titleTxt = "建筑名称:";
                    heightTxt = "建筑高度:";
                    areatxt = "建筑面积:";

                    title = "村委会行政服务综合楼";
                    height = "12.75米";
                    area = "733平方米";
                    break;
                case 2:
                    titleTxt = "建筑名称:";
                    heightTxt = "建筑高度:";
                    areatxt = "建筑面积:";

                    title = "红色书屋";
                    height = "5米";
                    area = "66.3平方米";
                    break;
                default:
                    break;
            }
            this.title.text = titleTxt;
            this.height.text = heightTxt;
            this.area.text = areatxt;

            this.titleTxt.text = title;
            this.heightTxt.text = height;
            this.areaTxt.text = area;
        }

        /// <summary>
        /// Reports whether the selfie overlay or the guide plane is showing; it also stops the
        /// audio on every call.
        /// </summary>
        public bool IsHelp()
        {
            audioHelper.Stop();
            return (selfieGui != null && selfieGui.gameObject.activeSelf) || guidePlane.activeSelf;
        }

        /// <summary>
        /// Hides whichever overlays are up and re-enables model control. The selfie branch runs
        /// whenever the overlay has been created, visible or not.
        /// </summary>
        public void CloseHelp()
        {
            if (selfieGui != null)
            {
                SetMoveModel(true);
                selfieGui.gameObject.SetActive(false);
                titlePlane.SetActive(true);
            }
            if (guidePlane.activeSelf)
            {
                SetMoveModel(true);
                guidePlane.SetActive(false);
            }
        }
    }
}
