/*
 * After Tools.Delay of 0.1 following the kernel load, and only while Enable is true, initialises
 * ScreenUtils and opens either StartGuideGui or MainGui through GuiManager.
 */
using System;
using UnityEngine;
using UnityEngine.iOS;
using UnityEngine.UI;
using Fensabex.Application.Modules.Main;
using Fensabex.Infrastructure;
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
    public class UIStarter : uFrameComponent
    {
        public bool Enable = true;
        
        public override void KernelLoaded()
        {
            base.KernelLoaded();
            
            Tools.Delay(0.1f, () =>
            {
                LoadMainGui();
            });
        }

        private async void LoadMainGui()
        {
            if (!Enable)
            {
                return;
            }
            
            ScreenUtils.Init();
            
            // GetInt returns 0 for a missing key, so until "IsStartGuide" is stored as 1 the guide
            // opens.
            if (PlayerPrefs.GetInt("IsStartGuide") != 1)
            {
                await GuiManager.Instance.OpenAsync<StartGuideGui>();
            }
            else
            {
                await GuiManager.Instance.OpenAsync<MainGui>();
            }
        }
    }
}
