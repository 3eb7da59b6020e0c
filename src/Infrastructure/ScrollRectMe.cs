using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    /// <summary>
    /// A ScrollRect that raises stopDrag when the finger lets go of it.
    /// </summary>
    public class ScrollRectMe : ScrollRect
    {
        public Action stopDrag;

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            stopDrag?.Invoke();
        }
    }
}
