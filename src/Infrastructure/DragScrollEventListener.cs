/*
 * Passes begin-drag, drag and end-drag events from a UI element on to a ScrollRect, so dragging
 * the element scrolls the view, and then calls the optional callbacks. The target comes from the
 * serialized draggablePanel, from Get, or from the nearest parent ScrollRect found at Start and on
 * later enables.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    public class DragScrollEventListener : EventTriggerListener
    {
        [HideInInspector] [SerializeField] private ScrollRect draggablePanel;

        private bool mAutoFind;
        private ScrollRect mScroll; // Parent scroll view
        private bool mStarted;

        private Transform mTrans;

        public System.Action<PointerEventData> OnBeginDragCallback;
        public System.Action<PointerEventData> OnDragCallback;
        public System.Action<PointerEventData> OnEndDragCallback;

        private void OnEnable()
        {
            mTrans = transform;

            // A serialized draggablePanel is moved into ScrollRect once and then cleared. It is
            // used only when no ScrollRect is already set.
            if (ScrollRect == null && draggablePanel != null)
            {
                ScrollRect = draggablePanel;
                draggablePanel = null;
            }

            // Before Start has run, the search is left to Start. On a later enable the search runs
            // again if the target was auto-found or none is held, so a reparented element can pick
            // up its new parent view.
            if (mStarted) if (mAutoFind || mScroll == null) FindScrollView();
        }

        private void Start()
        {
            mStarted = true;
            FindScrollView();
        }

        /// <summary>
        /// Reuses the existing component or adds one. GetComponentsInParent with includeInactive
        /// true begins at this object and walks upward, so the first match is the nearest
        /// ScrollRect, even one that is inactive.
        /// </summary>
        public static new DragScrollEventListener Get(Transform transform)
        {
            var listener = transform.GetComponent<DragScrollEventListener>();
            if (listener == null) listener = transform.gameObject.AddComponent<DragScrollEventListener>();

            if (listener.ScrollRect == null)
                listener.ScrollRect = transform.gameObject.GetComponentsInParent<ScrollRect>(true)
                    .FirstOrDefault();
            return listener;
        }

        public static new DragScrollEventListener Get(GameObject go)
        {
            return Get(go.transform);
        }

        /// <summary>
        /// mAutoFind records that the target is the nearest parent, which makes OnEnable search
        /// again. A ScrollRect that was set to some other view is kept, and mAutoFind is left
        /// unchanged.
        /// </summary>
        private void FindScrollView()
        {
            var scrollRect = mTrans.GetComponentInParent<ScrollRect>();

            if (ScrollRect == null)
            {
                ScrollRect = scrollRect;
                mAutoFind = true;
            }
            else if (ScrollRect == scrollRect)
            {
                mAutoFind = true;
            }

            mScroll = ScrollRect;
        }

        public override void OnDrag(PointerEventData eventData)
        {
            // With no target the event is dropped, and the callback is not invoked either.
            if (ScrollRect == null) return;
            ScrollRect.OnDrag(eventData);
            if (OnDragCallback != null) OnDragCallback(eventData);
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            if (ScrollRect == null) return;
            ScrollRect.OnBeginDrag(eventData);
            if (OnBeginDragCallback != null) OnBeginDragCallback(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (ScrollRect == null) return;
            ScrollRect.OnEndDrag(eventData);
            if (OnEndDragCallback != null) OnEndDragCallback(eventData);
        }
    }
}
