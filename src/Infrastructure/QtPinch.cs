/*
 * Forwards EasyTouch's static pinch and twist events to this object's callbacks. Pinch updates
 * reach onScaleChange only when the first two fingers are both over UI elements inside this
 * transform's hierarchy. Pinch end and twist end are forwarded no matter what was touched.
 */
using System;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Fensabex.Infrastructure
{
    public class QtPinch : MonoBehaviour
    {
        public Action OnPinchEnd;

        public OnScaleChange onScaleChange;

        public Action OnTwistEnd;

        #region Unity回调函数

        public void Awake()
        {
            EasyTouch.On_Pinch += On_Pinch;
            EasyTouch.On_PinchEnd += On_PinchEnd;

            EasyTouch.On_TwistEnd += On_TwistEnd;
        }

        /// <summary>
        /// Unsubscribing is needed because the static events would otherwise keep calling the
        /// handlers of a destroyed object.
        /// </summary>
        public void OnDestroy()
        {
            EasyTouch.On_Pinch -= On_Pinch;
            EasyTouch.On_PinchEnd -= On_PinchEnd;

            EasyTouch.On_TwistEnd -= On_TwistEnd;
        }

        #endregion

        private void On_Pinch(Gesture gesture)
        {
            var finger1 = EasyTouch.instance.GetFinger(0);
            var finger2 = EasyTouch.instance.GetFinger(1);
            if (finger1 == null || finger2 == null)
            {
                return;
            }

            // Only the topmost UI element under each finger is checked.
            var go1 = EasyTouch.instance.GetFirstUIElement(finger1.position);
            var go2 = EasyTouch.instance.GetFirstUIElement(finger2.position);

            if (go1 == null || go2 == null)
            {
                return;
            }

            // IsChildOf is also true for this transform itself.
            if (go1.transform.IsChildOf(transform) && go2.transform.IsChildOf(transform))
                if (onScaleChange != null)
                    onScaleChange(gesture);
        }

        private void On_PinchEnd(Gesture gesture)
        {
            OnPinchEnd?.Invoke();
        }

        private void On_TwistEnd(Gesture gesture)
        {
            OnTwistEnd?.Invoke();
        }

        public delegate void OnScaleChange(Gesture gesture);
    }
}
