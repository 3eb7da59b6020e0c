/*
 * Two-state button whose state is the public IsActive flag. A click raises OnClick with the state
 * from before the click, then flips the flag. Because of ExecuteInEditMode, Update also runs in
 * the editor. Update notices any change to IsActive, whether from a click, from code or from the
 * inspector. It then calls SetState to swap the image and the text colour.
 */
using System;
using Fensabex.Infrastructure;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    /// <summary>
    ///     QtButton
    /// </summary>
    [ExecuteInEditMode]
    public class QtButton : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        ///     按钮是否激活
        /// </summary>
        [Tooltip("按钮是否激活")]
        public bool IsActive = true;

        /// <summary>
        ///     激活时所用图片
        /// </summary>
        [Tooltip("激活时所用图片")]
        [Header("按钮图片设置")]
        public Image ActiveImage;

        /// <summary>
        ///     激活时图片所用颜色
        /// </summary>
        [Tooltip("激活时图片所用颜色")]
        public Color ActiveImageColor = Color.white;

        /// <summary>
        ///     激活时文本所用颜色
        /// </summary>
        [Tooltip("激活时文本所用颜色")]
        public Color ActiveTextColor = Color.black;

        /// <summary>
        ///     禁用时所用图片
        /// </summary>
        [Tooltip("禁用时所用图片")]
        public Image InactiveImage;

        /// <summary>
        ///     禁用时图片所用颜色
        /// </summary>
        [Tooltip("禁用时图片所用颜色")]
        public Color InactiveImageColor = Color.white;

        /// <summary>
        ///     禁用时文本所用颜色
        /// </summary>
        [Tooltip("禁用时文本所用颜色")]
        public Color InactiveTextColor = Color.black;

        /// <summary>
        ///     按钮文本
        /// </summary>
        [Header("按钮文字设置")]
        [Tooltip("按钮文本")]
        public Text Text;

        /// <summary>
        /// Starts false, so when IsActive begins true, SetState runs in Awake and once more on the
        /// first Update.
        /// </summary>
        private bool mLastState;

        /// <summary>
        ///     按钮被点击时
        /// </summary>
        public event Action<GameObject, bool> OnClick;


        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick?.Invoke(gameObject, IsActive);

            // Update picks up the flip on the next frame; the visuals are not changed here.
            IsActive = !IsActive;
        }

        #region Unity回调函数

        private void Awake()
        {
            SetState(IsActive);
        }

        private void Update()
        {
            // Comparing with the last applied state limits SetState calls to frames where IsActive
            // actually changed.
            if (mLastState != IsActive)
            {
                SetState(IsActive);
                mLastState = IsActive;
            }
        }

        #endregion

        /// <summary>
        ///     设置激活状态
        /// </summary>
        /// <param name="isActive"></param>
        public void SetState(bool isActive)
        {
            // Exactly one of the two images is shown. ActiveImage, InactiveImage and Text must all
            // be assigned, or this throws.
            if (isActive)
            {
                InactiveImage.enabled = false;

                ActiveImage.enabled = true;
                ActiveImage.color = ActiveImageColor;
                Text.color = ActiveTextColor;
            }
            else
            {
                ActiveImage.enabled = false;

                // A Unity object converts to true while it exists, so this line enables the
                // inactive image.
                InactiveImage.enabled = transform;
                InactiveImage.color = InactiveImageColor;
                Text.color = InactiveTextColor;
            }
        }

        public void SetText(string text)
        {
            Text.text = text;
        }
    }
}
