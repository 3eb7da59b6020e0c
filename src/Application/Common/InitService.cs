/*
 * Application-level service. On Awake it sets the frame rate and screen sleep, and once loaded it
 * starts crash reporting and DOTween. It also drives the scene flow from events:
 * StartupCompleteEvent swaps the Startup scene for CheckForUpdates, and
 * CheckForUpdatesCompleteEvent unloads CheckForUpdates and loads Main asynchronously through
 * ResourceService.
 */
using Fensabex.Application;
using Fensabex.Infrastructure;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using uFrame.Kernel;
using DG.Tweening;
using AssetBundles;
using UniRx;

namespace Fensabex.Application.Common
{
    public class InitService : SystemServiceMonoBehavior
    {
        public void Awake()
        {
            // Caps rendering at 40 frames per second, and NeverSleep keeps the screen from dimming
            // or locking while the app runs.
            UnityEngine.Application.targetFrameRate = 40;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        public override void Setup()
        {
            base.Setup();

            this.OnEvent<StartupCompleteEvent>().Subscribe(_ =>
            {
                ToCheckForUpdatesScene();
            });

            this.OnEvent<CheckForUpdatesCompleteEvent>().Subscribe(_ =>
            {
                ToMainScene();
            });
        }

        public override void Loaded()
        {
            base.Loaded();

            StartCoroutine(Init());
        }

        IEnumerator Init()
        {
            InitBugly();

            // Lets one frame pass between the crash-reporting setup and the DOTween setup.
            yield return null;

            DOTween.Init();
            DOTween.defaultEaseType = Ease.Linear; //不然会出现DOTextInt没有执行到最后的情况
        }

        private void InitBugly()
        {
            // 关闭调试模式
            BuglyAgent.ConfigDebugMode(false);
            // 初始化SDK
            BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
            //启用崩溃上报功能
            BuglyAgent.EnableExceptionHandler();
        }
        private void ToCheckForUpdatesScene()
        {
            this.Publish(new UnloadSceneCommand() { SceneName = "Startup" });
            this.Publish(new LoadSceneCommand() { SceneName = "CheckForUpdates" });
        }

        private void ToMainScene()
        {
            this.Publish(new UnloadSceneCommand() { SceneName = "CheckForUpdates" });
            // Main goes through ResourceService instead of a LoadSceneCommand event, unlike the
            // CheckForUpdates load above.
            ResourceService.Instance.LoadSceneAsync("Main");
        }
    }
}
