using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    /// <summary>
    /// One wheel of the date picker. Items report themselves through SetObj as they pass the
    /// target, and after a drag the content snaps so that the selected item lines up with mTarget.
    /// </summary>
    public class DateScrollList : MonoBehaviour
    {
        private bool isBacking; //是否正在修正
        public bool isInit;
        private bool isRefreshing; //是否正在刷新
        public RectTransform mContent;

        [SerializeField] private GameObject mCurrentObject; //缓存当前选中的值

        public ItemList mItemList; //与滚动条脚本里的ItemList相同

        public ScrollRectMe mScrollRectMe; //滚动条的控制脚本
        public Transform mTarget; //对准的物体
        public string Postfix; //后缀

        public int Value; //当前值

        private void Awake()
        {
            mScrollRectMe.stopDrag += BackToObj;
        }


        private void Update()
        {
            if (isInit)
            {
                // The first snap is delayed 0.1 s and runs once each time isInit is set to true.
                Invoke("BackToObj", 0.1f);
                isInit = false;
            }
        }

        /// <summary>
        ///     修改滚动条的值， min是最小值， max是最大值
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public void SetBounds(int min, int max)
        {
            mItemList.Reset();
            // Item i shows min + i, so SetBounds(1, 12) fills indices 0..11 with 1..12. When max <
            // min the list stays empty.
            for (var i = 0; i < max - min + 1; i++) mItemList.Refresh(i, min + i, Draw, true);
        }

        /// <summary>
        ///     获取选中的物体
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public void SetObj(GameObject obj, int value)
        {
            if (isRefreshing)
                return; //正处于刷新阶段，不可修值

            if (!obj)
                return; //修改的物体不存在

            // Value changes and OnChangeValue fires only when a different item object reports.
            // Repeat reports from the same item are ignored.
            if (!mCurrentObject || mCurrentObject != obj) //是不是新的物体
            {
                mCurrentObject = obj;
                Value = value;
                OnChangeValue?.Invoke(); //值发生了变化，所以要触发值发生变化的委托
            }
        }

        public event Action OnChangeValue;

        /// <summary>
        ///     滑动到数组内指定位置
        /// </summary>
        /// <param name="index"></param>
        public void ScrollTo(int index)
        {
            // The index is clamped to the list range. The content is placed 58 units per item from
            // its start, wherever it is now, so index 3 puts y at 174.
            index = Mathf.Clamp(index, 0, mItemList.Count - 1);
            var pos = mContent.anchoredPosition;
            pos.y = 58 * index;
            mContent.anchoredPosition = pos;
        }

        /// <summary>
        ///     使滚动条回位
        /// </summary>
        private void BackToObj()
        {
            // Kills a running snap so that two snap tweens never drive the content at once.
            if (isBacking)
                mContent.DOKill(); //如果正在移动中，就中断

            isBacking = true; //正在修正中
            var targetObj = mCurrentObject;
            ToTargetObj(targetObj, 0.1f); //回归正确
        }

        private void ToTargetObj(GameObject targetObj, float time)
        {
            if (!targetObj) return;

            // The offset is in world space; moving the content by it puts the selected item's y on
            // mTarget's y.
            var offsetY = (mTarget.position - targetObj.transform.position).y; //校正的偏差值

            mContent.DOMoveY(mContent.position.y + offsetY, time).OnComplete(() => //开始校正
            {
                isBacking = false; //完成校正
                // A finished snap ends both the correction and any refresh state.
                if (isRefreshing) //完成了刷新 
                    isRefreshing = false; //结束刷新状态
            });
        }

        /// <summary>
        ///     绘图
        /// </summary>
        /// <param name="n"></param>
        /// <param name="obj"></param>
        private void Draw(int n, GameObject obj)
        {
            obj.GetComponent<Text>().text = n + Postfix;
            obj.GetComponent<DateScrollListItem>().mValue = n;
        }
    }
}
