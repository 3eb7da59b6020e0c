/*
 * Modal two-button dialog kept as one static instance. On kernel load it registers itself, hides,
 * and wires both buttons through EventTriggerListener. ShowMessage fills in the texts and stores
 * one callback per button. Either button runs its callback and then hides the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    public class ShowPop : uFrame.Kernel.uFrameComponent
    {
        private Action cancleAction;
        [SerializeField]
        private GameObject cancleBtn;
        [SerializeField]
        private Text cancleText;

        [SerializeField]
        private Text displayText;

        private Action okAction;
        [SerializeField]
        private GameObject okBtn;
        [SerializeField]
        private Text okText;
        public static ShowPop Instance { get; private set; }


        public override void KernelLoaded()
        {
            base.KernelLoaded();
            Instance = this;
            // The dialog stays hidden until ShowMessage activates it.
            gameObject.SetActive(false);

            // The handlers are added once, at kernel load, so each click runs one handler.
            EventTriggerListener.Get(okBtn).OnClick += OnOkClick;
            EventTriggerListener.Get(cancleBtn).OnClick += OnCancleClick;
        }

        public void ShowMessage(string message, string ok = "确认", string cancle = "取消", Action okAction = null,
            Action cancleAction = null)
        {
            gameObject.SetActive(true);
            displayText.text = message;
            okText.text = ok;
            cancleText.text = cancle;
            // Each call replaces the previous callbacks; a null callback makes that button only
            // close the dialog.
            this.okAction = okAction;
            this.cancleAction = cancleAction;
        }


        private void OnOkClick(GameObject obj)
        {
            // The callback runs before the dialog hides.
            okAction?.Invoke();
            gameObject.SetActive(false);
        }

        private void OnCancleClick(GameObject obj)
        {
            cancleAction?.Invoke();
            gameObject.SetActive(false);
        }
    }
}
