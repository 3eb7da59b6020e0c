/*
 * Adds or reuses a pointer listener on a UI object and raises click and press-down events, except
 * while a drag is in progress. Drag events go to the nearest parent ScrollRect, so a list still
 * scrolls when the drag starts on one of its items. IsDragging is shared state: the drag handlers
 * set and clear it, and the click handlers read it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    public class EventTriggerListener : EventTrigger
    {
        public event Action<GameObject> OnClick;
        public event Action<GameObject> OnClickDown;

        /// <summary>
        /// Plain delegate field invoked after the OnClick event; assigning it replaces any earlier
        /// callback rather than adding one.
        /// </summary>
        public Action<GameObject> OnClickCallback;

        public ScrollRect ScrollRect;
        public bool IsDragging { get; private set; }

        /// <summary>
        /// Calling this repeatedly returns the same component, so no duplicate listeners are added.
        /// The ScrollRect lookup includes inactive parents and takes the first match, which is the
        /// nearest one. It runs only while the field is unset, and the field stays null when no
        /// ScrollRect exists above the object.
        /// </summary>
        public static EventTriggerListener Get(Transform transform)
        {
            var eventListener = transform.GetComponent<EventTriggerListener>();
            if (eventListener == null)
                eventListener = transform.gameObject.AddComponent<EventTriggerListener>();

            if (eventListener.ScrollRect == null)
                eventListener.ScrollRect = transform.gameObject.GetComponentsInParent<ScrollRect>(true)
                    .FirstOrDefault();

            return eventListener;
        }

        public static EventTriggerListener Get(GameObject go)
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
            // A click that arrives while a drag is flagged is swallowed, so releasing after
            // scrolling a list does not also select the item.
            if (IsDragging) return;
            OnClick?.Invoke(gameObject);

            OnClickCallback?.Invoke(gameObject);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (IsDragging) return;
            OnClickDown?.Invoke(gameObject);
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // The flag is set before the null check, so clicks are suppressed during a drag even
            // when there is no ScrollRect to forward to.
            IsDragging = true;

            if (ScrollRect == null)
            {
                return;
            }

            ScrollRect.OnBeginDrag(eventData);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            IsDragging = true;

            if (ScrollRect == null)
            {
                return;
            }

            ScrollRect.OnDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            // Clearing the flag here allows clicks again once the drag ends.
            IsDragging = false;

            if (ScrollRect == null)
            {
                return;
            }

            ScrollRect.OnEndDrag(eventData);
        }
    }
}
