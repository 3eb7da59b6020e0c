/*
 * Shows a captured image as a share card and offers to save it to the gallery or send it to a
 * chosen social platform. SetArgs reads args[0] as a Texture2D and args[1] as a BuildGui, the two
 * values BuildGui passes when it opens this screen. Each save or share button captures a region
 * sized to the card. The capture callback then either saves the image or passes its path to a
 * ThirdShareGui created on first use. The back button closes this screen and re-enables model
 * control on the stored BuildGui.
 */
using FensaBex.Common;
using Fensabex.Infrastructure;
using TaldeTec;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex.Application.Modules.Build
{
    public class BuildShareGui : BaseGui
    {
        private RectTransform shareBG;
        private Image wxIcon;
        private Text downloadTxt;

        private GameObject downloadBtn;
        private GameObject shareWXBtn;
        private GameObject shareWXMomentsBtn;
        private GameObject shareQQBtn;
        private GameObject shareWBBtn;

        private ThirdShareGui thirdShareGui;
        /// <summary>
        /// Set by a share button just before the capture and read later by InitShare, so the last
        /// button pressed decides the platform.
        /// </summary>
        cn.sharesdk.unity3d.PlatformType platformType;
        private GameObject backBtn;

        /// <summary>
        /// Whether the card has been saved; reset to false on every SetArgs, so each new capture
        /// can be saved once.
        /// </summary>
        private bool isDown;

        private BuildGui buildGui;

        /// <summary>
        /// Resolves the named objects and subscribes the click handlers; OnDestroy removes the same
        /// handlers.
        /// </summary>
        public override void Init()
        {
            base.Start();
            GameObjectRef gameobject = GetComponent<GameObjectRef>();
            shareBG = gameobject["ShareBG"].GetComponent<RectTransform>();
            wxIcon = gameobject["WXIcon"].GetComponent<Image>();
            downloadTxt = gameobject["DownloadTxt"].GetComponent<Text>();
            downloadBtn = gameobject["DownloadBtn"];
            shareWXBtn = gameobject["ShareWXBtn"];
            shareWXMomentsBtn = gameobject["ShareWXCBtn"];
            shareQQBtn = gameobject["ShareQQBtn"];
            shareWBBtn = gameobject["ShareWBBtn"];
            backBtn = gameobject["BackBtn"].gameObject;

            EventTriggerListener.Get(downloadBtn).OnClick += OnDownloadCall;
            EventTriggerListener.Get(shareWXBtn).OnClick += OnShareWXCall;
            EventTriggerListener.Get(shareWXMomentsBtn).OnClick += OnShareWXMomentsCall;
            EventTriggerListener.Get(shareQQBtn).OnClick += OnShareQQCall;
            EventTriggerListener.Get(shareWBBtn).OnClick += OnShareWBCall;

            EventTriggerListener.Get(backBtn).OnClick += OnBackBtn;
        }

        /// <summary>
        /// Resets the save flag and label, shows the texture as the card's sprite, and keeps the
        /// BuildGui that OnBackBtn uses. An argument of the wrong type becomes null through the as
        /// casts.
        /// </summary>
        public override void SetArgs()
        {
            base.SetArgs();
            isDown = false;
            downloadTxt.text = isDown == false ? "保存" : "已保存";
            Texture2D texture2D= args[0] as Texture2D;
            UnityUtils.ChangeImageSprite(shareBG.GetComponent<Image>(), texture2D);
            buildGui = args[1] as BuildGui;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventTriggerListener.Get(downloadBtn).OnClick -= OnDownloadCall;
            EventTriggerListener.Get(shareWXBtn).OnClick -= OnShareWXCall;
            EventTriggerListener.Get(shareWXMomentsBtn).OnClick -= OnShareWXMomentsCall;
            EventTriggerListener.Get(shareQQBtn).OnClick -= OnShareQQCall;
            EventTriggerListener.Get(shareWBBtn).OnClick -= OnShareWBCall;

            EventTriggerListener.Get(backBtn).OnClick -= OnBackBtn;

        }

        /// <summary>
        /// 保存本地
        /// </summary>
        /// <param name="obj"></param>
        private void OnDownloadCall(GameObject obj)
        {
            // Once saved, a further press only shows a message instead of capturing again.
            if (isDown == false)
            {
                RectTransform recttransform = shareBG.GetComponent<RectTransform>();
                // Fixed origin with the card's own width and height, the same rect the share
                // buttons capture.
                Rect rect = new Rect(150, 266.5f, recttransform.rect.width, recttransform.rect.height);
                CaptureScreenService.Instance.SetScreenShot(rect,DownLoadFinishShot);
            }
            else
            {
                Toast.Instance.ShowMessage("已保存");
            }
        }

        /// <summary>
        /// 保存本地
        /// </summary>
        private void DownLoadFinishShot(string path ,Texture2D texture2D)
        {
            // File name is the capture service's current-time string plus ".png".
            string imageName = CaptureScreenService.Instance.GetCurTime()+ ".png";
            // The callback gets an error message when saving failed, and null when it worked.
            NativeGallery.SaveImageToGallery(texture2D, "TaldeTec", imageName, (string code) =>
            {
                SaveDCIMFinish(code);
            });
        }

        void SaveDCIMFinish(string code)
        {
            // A failed save is not marked, so the user can save again.
            if (!string.IsNullOrEmpty(code))
            {
                return;
            }
            isDown = true;
            // The same expression as in SetArgs now yields the saved label.
            downloadTxt.text = isDown == false ? "保存" : "已保存";
            Toast.Instance.ShowMessage("保存到本地相册");
        }

        /// <summary>
        /// Each share handler records its platform, then captures the card; FinishShot forwards the
        /// capture's path to InitShare.
        /// </summary>
        private void OnShareWXCall(GameObject obj)
        {

            platformType = cn.sharesdk.unity3d.PlatformType.WeChat;
            RectTransform recttransform = shareBG.GetComponent<RectTransform>();
            Rect rect = new Rect(150, 266.5f, recttransform.rect.width, recttransform.rect.height);
            CaptureScreenService.Instance.SetScreenShot(rect,FinishShot);
        }

        private void OnShareWXMomentsCall(GameObject obj)
        {
            platformType = cn.sharesdk.unity3d.PlatformType.WeChatMoments;
            RectTransform recttransform = shareBG.GetComponent<RectTransform>();
            Rect rect = new Rect(150, 266.5f, recttransform.rect.width, recttransform.rect.height);
            CaptureScreenService.Instance.SetScreenShot(rect, FinishShot);
        }

        private void OnShareQQCall(GameObject obj)
        {
            platformType = cn.sharesdk.unity3d.PlatformType.QQ;
            RectTransform recttransform = shareBG.GetComponent<RectTransform>();
            Rect rect = new Rect(150, 266.5f, recttransform.rect.width, recttransform.rect.height);
            CaptureScreenService.Instance.SetScreenShot(rect,FinishShot);
        }
        private void OnShareWBCall(GameObject obj)
        {
            platformType = cn.sharesdk.unity3d.PlatformType.SinaWeibo; ;
            RectTransform recttransform = shareBG.GetComponent<RectTransform>();
            Rect rect = new Rect(150, 266.5f, recttransform.rect.width, recttransform.rect.height);
            CaptureScreenService.Instance.SetScreenShot(rect, FinishShot);
        }
        /// <summary>
        /// Relies on SetArgs having stored the BuildGui; BuildGui.FinishShot disabled model control
        /// before this screen opened.
        /// </summary>
        public void OnBackBtn(GameObject obj)
        {
            GuiManager.Instance.Close(this);
            // 恢复模型操作状态
            buildGui.SetMoveModel(true);
        }

        /// <summary>
        /// 截屏完成
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="t2d"></param>
        private  void FinishShot(string v1, Texture2D t2d)
        {
            // Only the path is used; the texture is ignored here.
            InitShare(v1);
        }

        /// <summary>
        /// async void so the first call can await creating the share overlay. The overlay is then
        /// reused, so shareSuccess is subscribed once. Each call resets the platform list and
        /// common args with the captured path before starting the share for platformType.
        /// </summary>
        private async void InitShare(string v1)
        {
            if (thirdShareGui == null)
            {
                thirdShareGui = await GuiManager.Instance.CreateUIGameObject<ThirdShareGui>(this.transform,false);
                thirdShareGui.shareSuccess += OnShareSuccess;
            }

            thirdShareGui.SetPlatformType(new List<cn.sharesdk.unity3d.PlatformType> { cn.sharesdk.unity3d.PlatformType.WeChat, cn.sharesdk.unity3d.PlatformType.WeChatMoments });
            thirdShareGui.SetCommonArgs(2, "", "", "", v1, "", "");

            thirdShareGui.InitData(platformType);
            thirdShareGui.PlayShare();
        }

        /// <summary>
        /// Subscribed once, when the share overlay is created.
        /// </summary>
        private void OnShareSuccess()
        {
            Toast.Instance.ShowMessage("分享成功");
        }
    }
}
