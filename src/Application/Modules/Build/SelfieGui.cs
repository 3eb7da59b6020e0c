/*
 * Runs the selfie overlay: a set of circle children of which only one is shown at a time, cycled
 * by the next button, with each circle's own children shown or hidden as an intro. Init must run
 * once before InitData or SetCameraDisplay, because it resolves the references and wires the
 * handlers.
 */
using Fensabex.Infrastructure;
using TaldeTec;
using UnityEngine;

namespace Fensabex.Application.Modules.Build
{
    public class SelfieGui : MonoBehaviour
    {
        GameObject backBtn;
        GameObject nextBtn;
        GameObject circleDisplay;

        /// <summary>
        /// Counts next clicks without bound; CircleDisplay reduces it modulo the circle count.
        /// </summary>
        int index;
        public void Init()
        {
            GameObjectRef object_ = GetComponent<GameObjectRef>();
            backBtn = object_["BackBtn"].gameObject;
            nextBtn = object_["NextBtn"].gameObject;
            circleDisplay = object_["CircleDisplay"].gameObject;
            for (int i = 0; i < circleDisplay.transform.childCount; i++)
            {
                EventTriggerListener.Get(circleDisplay.transform.GetChild(i).gameObject).OnClick += HideBtn_OnClick;
            }

            EventTriggerListener.Get(backBtn).OnClick += backBtn_OnClick;
            EventTriggerListener.Get(nextBtn).OnClick += NextBtn_OnClick;
        }
        /// <summary>
        /// Makes every circle's children visible again and returns to the first circle.
        /// </summary>
        public void InitData()
        {
            for (int i = 0; i < circleDisplay.transform.childCount; i++)
            {
                ActiviIntro(circleDisplay.transform.GetChild(i), true);
            }

            index = 0;
            CircleDisplay();

        }

        private void backBtn_OnClick(GameObject obj)
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// obj is the next button here, so the last call shows the next button's own children.
        /// </summary>
        private void NextBtn_OnClick(GameObject obj)
        {
            index++;
            CircleDisplay();
            ActiviIntro(obj.transform, true);
        }

        /// <summary>
        /// 圆点显示
        /// </summary>
        private void CircleDisplay()
        {
            // With three circles and index 4, live is 1, so only the second circle stays active.
            int live = index % circleDisplay.transform.childCount;
            for (int i = 0; i < circleDisplay.transform.childCount; i++)
            {
                circleDisplay.transform.GetChild(i).gameObject.SetActive(live == i);
            }
        }
        /// <summary>
        /// false hides both buttons and every circle for a capture; true brings the buttons back
        /// and shows the current circle again.
        /// </summary>
        public void SetCameraDisplay(bool isDisplay)
        {
            backBtn.gameObject.SetActive(isDisplay);
            nextBtn.gameObject.SetActive(isDisplay);

            if (!isDisplay)
            {
                for (int i = 0; i < circleDisplay.transform.childCount; i++)
                {
                    circleDisplay.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            else
            {
                CircleDisplay();
            }
           
        }

        /// <summary>
        /// Tapping a circle hides its children while the circle itself stays shown.
        /// </summary>
        private void HideBtn_OnClick(GameObject obj)
        {
            ActiviIntro(obj.transform,false);
        }
        private void ActiviIntro(Transform tran, bool isActive)
        {
            for (int i = 0; i < tran.childCount; i++)
            {
                tran.GetChild(i).gameObject.SetActive(isActive);
            }
        }
    }
}
