/*
 * On Android only, Awake copies the inspector settings into the static AndroidStatusBar state:
 * statusBar false dims the bar, and states sets its style.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    public class AppStatusBar : MonoBehaviour
    {
        [Tooltip("状态栏样式")] public AndroidStatusBar.States states = AndroidStatusBar.States.Visible;

        [Tooltip("状态栏是否显示状态及通知")] public bool statusBar = false;

        private void Awake()
        {
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                AndroidStatusBar.dimmed = !statusBar;
                AndroidStatusBar.statusBarState = states;
            }
        }
    }
}
