/*
 * Drags this object with the left mouse button. It acts only while Unable is true and a camera is
 * set. A press whose ray hits something on the Layer layer starts a selection and stores the
 * screen-space offset from the pointer to the hit object. After that, every frame places this
 * object's own transform at the pointer plus that offset. Releasing the button clears the
 * selection.
 */
using System;
using UnityEngine;

namespace Fensabex.Infrastructure
{
    public class MoveGesture : MonoBehaviour
    {
        private bool _isSelect;
        private Vector3 _touchObjPosOffset;

        /// <summary>
        ///     移动相机
        /// </summary>
        [HideInInspector] public Camera MainCamera;


        /// <summary>
        ///     物体移动的层级
        /// </summary>
        public int Layer { get; set; }

        /// <summary>
        ///     开始操作物体
        /// </summary>
        public Action OnObjClickStart;

        /// <summary>
        ///     是否启用触摸
        /// </summary>
        [HideInInspector] public bool Unable;

        #region Unity回调函数

        // Update is called once per frame
        private void Update()
        {
            if (!Unable || MainCamera == null)
                return;

            if (Input.GetMouseButton(0))
            {
                var ray = MainCamera.ScreenPointToRay(Input.mousePosition);

                // The mask 1 << Layer selects a single layer, so Layer has to be between 0 and 31.
                if (Physics.Raycast(ray.origin, ray.direction, out var raycastHit, int.MaxValue, 1 << Layer))
                {
                    if (raycastHit.collider == null)
                        return;

                    if (!_isSelect)
                    {
                        _isSelect = true;
                        var posForObj_WS = MainCamera.WorldToScreenPoint(raycastHit.transform.position); //计算平面坐标

                        // Input.mousePosition has a z of 0, so the offset's z is the object's
                        // depth from the camera. ScreenToWorldPoint then keeps the object at that
                        // depth while it is dragged.
                        _touchObjPosOffset = posForObj_WS - Input.mousePosition; //计算指针与物体的偏差

                        OnObjClickStart?.Invoke(); //开始操作物体的回调函数
                    }
                }

                if (_isSelect)
                {
                    var touchPos = Input.mousePosition + _touchObjPosOffset; //计算指针位置 + 偏差 = 物体位置

                    transform.position = MainCamera.ScreenToWorldPoint(touchPos);
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                _touchObjPosOffset = Vector2.zero;
                _isSelect = false;
            }
        }

        #endregion
    }
}
