/*
 * Drives the asset-bundle loading bar: each InitAssetBundlesProgressChangeEvent sets the slider,
 * shows a percentage and moves the label along the bar, and InitAssetBundlesFinished leads, after
 * Tools.Delay of 0.5, to a CheckForUpdatesCompleteEvent. Parts are looked up by name through
 * GameObjectRef in KernelLoaded, where the subscriptions are also made, so progress sent before
 * then is not shown.
 */
using Fensabex.Infrastructure;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
    public class LoadingGui: uFrameComponent
    {
        private GameObject _completeGo;
        private RectTransform _fillLeft;
        private RectTransform _fillRight;
        private Vector3 _length;
        private RectTransform _progressRect;
        private Slider _progressSilder;
        private Text _progressText;
        private RectTransform _sliderLeft;
        private RectTransform _sliderRight;

        public override void KernelLoaded()
        {
            base.KernelLoaded();
            
            var go = GetComponent<GameObjectRef>();

            _progressSilder = go["Progress"].GetComponent<Slider>();
            _progressText = go["ProgressNum"].GetComponent<Text>();
            _progressRect = _progressText.rectTransform;
            _completeGo = go["Complete"];
            _sliderLeft = go["Left"].GetComponent<RectTransform>();
            _sliderRight = go["Right"].GetComponent<RectTransform>();
            _fillLeft = go["FillLeft"].GetComponent<RectTransform>();
            _fillRight = go["FillRight"].GetComponent<RectTransform>();

            _progressRect.anchoredPosition3D = _sliderLeft.anchoredPosition3D;
            
            // Span from FillLeft to FillRight; the label sits at SliderLeft plus this span times
            // the value. With FillLeft x 0, FillRight x 600 and SliderLeft x -300, a value of 0.5
            // puts the label at x 0.
            _length = _fillRight.anchoredPosition3D - _fillLeft.anchoredPosition3D;
            
            
            OnEvent<InitAssetBundlesProgressChangeEvent>().Subscribe((evt) =>
            {
                OnProgressValueChanged(evt.Value);
            });

            OnEvent<InitAssetBundlesFinished>().Subscribe((evt) =>
            {
                Tools.Delay(0.5f, () =>
                {
                    Publish(new CheckForUpdatesCompleteEvent());
                });
            });
        }

        private void OnProgressValueChanged(float value)
        {
            _progressSilder.value = value;
            // Floors, so 0.999 shows 99%.
            _progressText.text = $"{Mathf.FloorToInt(_progressSilder.value * 100)}%";

            // Once complete, the label stays hidden even if a later value is lower.
            if (_progressSilder.value >= 1)
            {
                _progressText.gameObject.SetActive(false);
                _completeGo.SetActive(true);
            }

            _progressRect.anchoredPosition3D = _length * _progressSilder.value +
                                              _sliderLeft.anchoredPosition3D;

            // Only x is compared, but past the right end the whole position snaps to SliderRight.
            if (_progressRect.anchoredPosition3D.x > _sliderRight.anchoredPosition3D.x)
            {
                _progressRect.anchoredPosition3D = _sliderRight.anchoredPosition3D;
            }
        }
    }
}
