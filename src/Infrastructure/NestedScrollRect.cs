/*
 * Links a main ScrollRect to a child ScrollRect, and does nothing until Init has run. Init
 * captures the offset between the two contents and the main range. Each LateUpdate then moves the
 * main content to follow the child's at that fixed offset, clamped in world y. It also stops the
 * child's anchored y from going below zero. The child is reset to the origin while the main
 * content's anchored y is below 741.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    public class NestedScrollRect : MonoBehaviour
    {
        private const float ChildTopSpace = 100f; //子类滚动范围比主体在多一个顶部的间距

        [SerializeField] private ScrollRect _childScrollRect;

        private bool _isInit;

        [SerializeField] private Transform _mainScrollBottom;

        private Vector3 _mainScrollRange;

        private ScrollRect _mainScrollRect;

        [SerializeField] private Transform _mainScrollTop;

        [SerializeField] private Transform _mainViewBottom;

        private Vector3 _scrollPosOffset;

        /// <summary>
        ///     初始化设置
        /// </summary>
        public void Init()
        {
            _mainScrollRect = GetComponent<ScrollRect>();

            _scrollPosOffset = _mainScrollRect.content.position - _childScrollRect.content.position;
            _mainScrollRange.x = _mainScrollTop.position.y;
            // The upper bound is the view bottom raised by the distance between the top and bottom
            // markers. The lower bound, applied in LateUpdate, is the top marker minus
            // ChildTopSpace.
            _mainScrollRange.y = _mainViewBottom.position.y + (_mainScrollTop.position.y - _mainScrollBottom.position.y);

            _isInit = true;
        }

        #region Unity回调函数

        private void LateUpdate()
        {
            if (!_isInit) return;

            var pos = _childScrollRect.content.position + _scrollPosOffset;
            pos.y = Mathf.Clamp(pos.y, _mainScrollRange.x - ChildTopSpace, _mainScrollRange.y);
            _mainScrollRect.content.position = pos;

            var dummy = _childScrollRect.content.anchoredPosition;
            // Using dummy.y as its own maximum leaves only the lower bound of zero in force.
            dummy.y = Mathf.Clamp(dummy.y, 0f, dummy.y);
            _childScrollRect.content.anchoredPosition = dummy;

            if (_mainScrollRect.content.anchoredPosition.y < 741)
                _childScrollRect.content.anchoredPosition = Vector3.zero;
        }

        #endregion
    }
}
