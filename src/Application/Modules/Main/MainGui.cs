/*
 * Main menu screen. Init pulls named objects from the attached GameObjectRef, wires buttons to
 * open other screens or toggle a sliding side panel, and scales the background to the canvas
 * aspect. Only Function_OnClick flips _isPanelShow, and CloseFunction reuses it so that a close
 * request hides an open panel before offering to quit. FixedUpdate shakes the four menu buttons in
 * turn.
 */
using System.Collections.Generic;
using DG.Tweening;
using Fensabex.Application.Modules.AboutUs;
using Fensabex.Application.Modules.ARGuide;
using Fensabex.Application.Modules.Build;
using Fensabex.Application.Modules.Help;
using Fensabex.Infrastructure;
using UnityEngine;

namespace Fensabex.Application.Modules.Main
{
    public class MainGui : BaseGui
    { 
        private GameObject _leftPanelGo;
        private GameObject _closePanelBtnGo;
        private float _panelShowPosX;
        private float _panelHidePosX;
        private bool _isPanelShow;
        /// <summary>
        /// Order is Guide, Build, ARGuide, Show; both the click wiring by index and the cycling
        /// animation rely on it.
        /// </summary>
        private readonly List<MainBtnAni> _btnAnis = new List<MainBtnAni>();
        private int _curAniIndex = -1;
        /// <summary>
        /// Starts halfway to TimeInterval, so the first shake plays after about 1.5 seconds instead
        /// of 3.
        /// </summary>
        private float _time = 1.5f;
        private const float TimeInterval = 3f;

        // 初始化
        public override void Init()
        {
            base.Init();
            var components = GetComponent<GameObjectRef>();
            _leftPanelGo = components["FunctionPanel"];
            _closePanelBtnGo = components["ClosePanelBtn"];
            _panelShowPosX = components["FunctionPos"].transform.position.x;
            _panelHidePosX = components["FunctionStartPos"].transform.position.x;
            _btnAnis.Add(components["GuideBtn"].GetComponent<MainBtnAni>());
            _btnAnis.Add(components["BuildBtn"].GetComponent<MainBtnAni>());
            _btnAnis.Add(components["ARGuideBtn"].GetComponent<MainBtnAni>());
            _btnAnis.Add(components["ShowBtn"].GetComponent<MainBtnAni>());
            EventTriggerListener.Get(components["FunctionBtn"]).OnClick += Function_OnClick;
            EventTriggerListener.Get(_btnAnis[0].gameObject).OnClick += Guide_OnClick;
            EventTriggerListener.Get(_btnAnis[1].gameObject).OnClick += Bulid_OnClick;
            EventTriggerListener.Get(_btnAnis[2].gameObject).OnClick += ARGuide_OnClick;
            EventTriggerListener.Get(_btnAnis[3].gameObject).OnClick += Show_OnClick;
            EventTriggerListener.Get(components["FunctionPanelBtn"]).OnClick += Function_OnClick;
            EventTriggerListener.Get(_closePanelBtnGo).OnClick += Function_OnClick;
            EventTriggerListener.Get(components["AboutBtn"]).OnClick += obj => GuiManager.Instance.Open<AboutUsGui>();
            EventTriggerListener.Get(components["HelpBtn"]).OnClick += obj => GuiManager.Instance.Open<HelpGui>();

            // 适配屏幕长宽比
            var s = GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta;
            // w is the canvas height/width and h the 1334x750 reference ratio; the scale is
            // max(ratio, 1/ratio), never below 1. A 750x1624 canvas gives ratio 2.165/1.779 ≈ 1.22
            // and scale 1.22; a 1125x1500 canvas gives ratio 0.75 and scale 1.33.
            var w = s.y / s.x;
            var h = 1334f / 750f;
            var ratio = w / h;
            components["Bg"].transform.localScale = Vector3.one * (ratio < 1 ? 1 / ratio : ratio);
        }

        public override void Open()
        {
            base.Open();
            CameraDeviceHelper.Instance.CloseCameraDevice();
        }

        // 治安导引点击回调
        private void Guide_OnClick(GameObject obj)
        {
            GuiManager.Instance.Open<YeZiGuideGui>();
        }

        // 知识搭建点击回调
        private void Bulid_OnClick(GameObject obj)
        {
            GuiManager.Instance.Open<BuildGui>();
        }

        private void ARGuide_OnClick(GameObject obj)
        {
            GuiManager.Instance.Open<ARGuideGui>();
        }

        // AR演示点击回调
        private void Show_OnClick(GameObject obj)
        {
            GuiManager.Instance.Open<ProjectionRoomGui>();
        }

        private void Function_OnClick(GameObject obj)
        {
            _isPanelShow = !_isPanelShow;
            // The close button is hidden by scaling it to zero rather than deactivating it; the
            // panel tweens over 0.35 seconds to the x captured in Init.
            _closePanelBtnGo.transform.localScale = _isPanelShow ? Vector3.one : Vector3.zero;
            _leftPanelGo.transform.DOMoveX(_isPanelShow ? _panelShowPosX : _panelHidePosX, 0.35f);
        }

        // 播放提示动画，每间隔时间播放一个
        private void FixedUpdate()
        {
            // In FixedUpdate, Time.deltaTime is the fixed step. _curAniIndex starts at -1, so the
            // first Play hits index 0, then 1, 2, 3, 0 through the modulo.
            _time += Time.deltaTime;
            if (_time > TimeInterval)
            {
                _time = 0;
                _curAniIndex++;
                _curAniIndex %= _btnAnis.Count;
                _btnAnis[_curAniIndex].Play();
            }
        }

        public bool isPanelShow()
        {
            return _isPanelShow;
        }

        public void CloseFunction()
        {
            // An open panel is closed and no prompt appears; only a call with the panel hidden
            // shows the confirmation, whose OK quits the application.
            if (_isPanelShow)
            {
                Function_OnClick(null);
                return;
            }

            TipManager.Instance.ShowPop("是否退出应用", "确定", "取消", OnOK);
        }

        private void OnOK()
        {
            UnityEngine.Application.Quit();
        }
    }
}
