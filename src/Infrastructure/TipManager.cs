/*
 * Registers a static instance on kernel load and passes dialog requests to the ShowPop assigned in
 * the inspector, activating it before filling in its texts and callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using uFrame.Kernel;

namespace Fensabex.Infrastructure
{
    public class TipManager : uFrame.Kernel.uFrameComponent
    {
        /// <summary>
        /// This must be assigned in the inspector, because ShowPop uses it without a null check.
        /// </summary>
        public ShowPop showpop;
        public static TipManager Instance { get; private set; }

        public override void KernelLoaded()
        {
            base.KernelLoaded();
            Instance = this;
        }

        public void ShowPop(string message, string ok = "确认", string cancle = "取消", Action okAction = null,
            Action cancleAction = null)
        {
            showpop.gameObject.SetActive(true);
            showpop.ShowMessage(message, ok, cancle, okAction, cancleAction);
        }
    }
}
