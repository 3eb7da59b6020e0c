using System;
using UnityEngine;

namespace FensaBex.Common
{
    /// <summary>
    /// A press on the model reports its name through StartPressCallBack; a one-finger drag moves
    /// it with the finger.
    /// </summary>
    public class DragObject : MonoBehaviour
    {
        public Action<string> StartPressCallBack;

        private Vector3 _screenPoint;
        private Vector3 _offset;

        private void OnMouseDown()
        {
            StartPressCallBack?.Invoke(name);
            _screenPoint = Camera.main.WorldToScreenPoint(transform.position);
            _offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _screenPoint.z));
        }

        private void OnMouseDrag()
        {
            // Two fingers scale and turn the model (ScaleAndRotate) rather than move it.
            if (Input.touchCount > 1)
            {
                return;
            }
            var point = new Vector3(Input.mousePosition.x, Input.mousePosition.y, _screenPoint.z);
            transform.position = Camera.main.ScreenToWorldPoint(point) + _offset;
        }
    }
}
