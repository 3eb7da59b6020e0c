using Fensabex.Application.Modules.ARGuide;
using Fensabex.Application.Modules.Build;
using Fensabex.Application.Modules.Main;
using Fensabex.Infrastructure;
using UnityEngine;

namespace Fensabex.Application.Common
{
    /// <summary>
    /// The phone's back key: on the top screen it first closes an open help, overlay or video,
    /// otherwise does what the screen's own back button does; on the main menu it runs
    /// MainGui.CloseFunction.
    /// </summary>
    public class BackKey : MonoBehaviour
    {
        private void Update()
        {
            if (!Input.GetKeyDown(KeyCode.Escape) || GuiManager.Instance == null)
            {
                return;
            }
            var gui = GuiManager.Instance.LastLoadedGui;
            switch (gui)
            {
                case null:
                    return;
                case MainGui mainGui:
                    mainGui.CloseFunction();
                    return;
                case BuildGui buildGui when buildGui.IsHelp():
                    buildGui.CloseHelp();
                    return;
                case ARGuideGui arGuideGui when arGuideGui.IsHelp():
                    arGuideGui.CloseHelp();
                    return;
                case ProjectionRoomGui projectionRoomGui when projectionRoomGui.IsVideo():
                    projectionRoomGui.CloseVideo();
                    return;
                case YeZiGuideGui yeZiGuideGui when yeZiGuideGui.isVideo():
                    yeZiGuideGui.CloseVideo();
                    return;
            }
            // A screen without a back button (the first-run intro) stays.
            var parts = gui.GetComponent<GameObjectRef>();
            var backButton = parts["BackBtn"] ?? parts["Back"];
            if (backButton != null)
            {
                EventTriggerListener.Get(backButton).OnPointerClick(null);
            }
        }
    }
}
