/*
 * Detects two gestures on one UI object. Update fires a long press once the pointer has stayed
 * down for more than 2 seconds, and a release fires a tap when down-to-up took at most 600 ms.
 * Pointer down stamps both a game time, used for the long press, and a wall-clock time, used for
 * the tap. Release and exit clear both stamps.
 */
using System;
using UnityEngine.EventSystems;

namespace Fensabex.Infrastructure
{
    //连按
    public class PressEventTriggerListener : EventTrigger
    {
        private bool isPress = false;
        /// <summary>
        /// Game time (Time.time) of the latest pointer down; Update measures the long press from
        /// it.
        /// </summary>
        private float lastTime;
        /// <summary>
        /// Wall-clock stamps for the tap; default(DateTime) means unset.
        /// </summary>
        private DateTime m_firstTime;
        private DateTime m_secondTime;
        public Action<UnityEngine.GameObject> OnPointPressCallback;

        public Action<UnityEngine.GameObject> OnPressCallback;

        public static PressEventTriggerListener Get(UnityEngine.Transform transform)
        {
            var eventListener = transform.GetComponent<PressEventTriggerListener>();
            if (eventListener == null)
                eventListener = transform.gameObject.AddComponent<PressEventTriggerListener>();

            return eventListener;
        }

        public static PressEventTriggerListener Get(UnityEngine.GameObject go)
        {
            var eventListener = Get(go.transform);
            return eventListener;
        }

        private void Awake()
        {
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
        }

        public void Update()
        {
            // The test is strictly greater than 2 seconds: after a down at 10.0, the callback
            // fires on the first frame after 12.0. Clearing isPress makes it fire only once per
            // press.
            if (isPress && UnityEngine.Time.time - lastTime > 2)
            {
                OnPressCallback?.Invoke(gameObject);
                isPress = false;
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            lastTime = UnityEngine.Time.time;
            isPress = true;
            // Set only while unset; every release and OnPointerExit reset it.
            if (m_firstTime.Equals(default(DateTime)))
            {
                m_firstTime = DateTime.Now;
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            // A release ends the press, so the long press does not fire after it.
            isPress = false;
            // The release time is recorded only if a down was stamped since the last reset, so a
            // release with no matching down, such as one after an exit, fires nothing.
            if (!m_firstTime.Equals(default(DateTime)))
            {
                m_secondTime = DateTime.Now;
            }

            if (!m_firstTime.Equals(default(DateTime)) && !m_secondTime.Equals(default(DateTime)))
            {
                TimeSpan ts = m_secondTime.Subtract(m_firstTime);
                // Elapsed milliseconds in all. For example, 450 ms counts; 1 s 200 ms gives 1200
                // and does not.
                if (ts.TotalMilliseconds <= 600)
                {
                    OnPointPressCallback?.Invoke(gameObject);
                }
            }
            // Clearing the stamps here makes every tap measure from a fresh down.
            resetTime();
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            // Leaving the object cancels both the tap timing and the pending long press.
            resetTime();
            isPress = false;
            lastTime = UnityEngine.Time.time;
        }


        private void resetTime()
        {
            m_firstTime = default(DateTime);
            m_secondTime = default(DateTime);
        }
    }
}
