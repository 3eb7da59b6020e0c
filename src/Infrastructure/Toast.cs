/*
 * Transient message banner kept as one static instance. It shows text either on a direct call or
 * when a ShowHintCommand event is published on the kernel. The background image and the text fade
 * in over 0.5 s, HideMessage is scheduled 1.5 s later, and it fades both out over 0.5 s before
 * deactivating and clearing the text.
 */
using System;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using uFrame.Kernel;
using UniRx;

namespace Fensabex.Infrastructure
{
    public class Toast : uFrame.Kernel.uFrameComponent
    {
        public readonly string ConnectFailHint = "网络异常，请检查网络";
        [SerializeField]
        private Text displayText;
        [SerializeField]
        private GameObject mGuideGo;

        public static Toast Instance { get; private set; }

        public override void KernelLoaded()
        {
            base.KernelLoaded();
            Instance = this;
            gameObject.SetActive(false);
            this.OnEvent<ShowHintCommand>().Subscribe((evt) => { ShowMessage(evt.Message); });
        }

        public void ShowMessage(string message)
        {
            // A new message cancels the pending hide, so it gets its full 1.5 s on screen.
            CancelInvoke("HideMessage");
            gameObject.GetComponent<Image>().DOKill();
            // Killing the text tween also drops a running fade-out's OnComplete, which would
            // otherwise deactivate the banner under the new message.
            displayText.DOKill();
            gameObject.SetActive(true);
            displayText.text = message;
            gameObject.GetComponent<Image>().DOFade(1, 0.5f).SetEase(Ease.InOutSine);
            displayText.DOFade(1, 0.5f).SetEase(Ease.InOutSine);
            // Timeline: the fade-in runs from 0 to 0.5 s, the fade-out starts at 1.5 s, and the
            // banner is hidden at 2.0 s.
            Invoke("HideMessage", 1.5f);
        }

        public void HideMessage()
        {
            gameObject.GetComponent<Image>().DOFade(0, 0.5f).SetEase(Ease.InOutSine);
            displayText.DOFade(0, 0.5f).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                gameObject.SetActive(false);
                displayText.text = null;
            });
        }

        public void ConnectFail()
        {
            ShowMessage(ConnectFailHint);
        }

        /// <summary>
        /// The guide object is toggled separately from the banner's own visibility.
        /// </summary>
        public void EnableGuide(bool active)
        {
            mGuideGo.SetActive(active);
        }
    }
}
