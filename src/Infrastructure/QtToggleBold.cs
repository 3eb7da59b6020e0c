/*
 * Mirrors a sibling Toggle's on/off state onto a Text. When IsFontStyle is set it switches between
 * bold and normal font. When IsColor is set it switches between the chosen and normal colour. The
 * two settings are applied independently.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    [RequireComponent(typeof(Toggle))]
    public class QtToggleBold : MonoBehaviour
    {
        /// <summary>
        ///     结果字体样式
        /// </summary>
        public bool IsFontStyle;

        /// <summary>
        ///     切换结果颜色
        /// </summary>
        public bool IsColor;

        /// <summary>
        ///     Toggle控制的字体
        /// </summary>
        public Text TargetText;

        /// <summary>
        ///     选中后的颜色
        /// </summary>
        [SerializeField] private Color _chooseColor;

        /// <summary>
        ///     正常状态下颜色
        /// </summary>
        [SerializeField] private Color _normalColor;

        private Toggle _toggle;

        /// <summary>
        ///     设置Toggle状态
        /// </summary>
        /// <param name="state">开关状态</param>
        public void OnToggle(bool state)
        {
            // With no TargetText the call does nothing, so the listener can stay registered.
            if (TargetText != null)
            {
                if (IsFontStyle) TargetText.fontStyle = state ? FontStyle.Bold : FontStyle.Normal;
                if (IsColor) TargetText.color = state ? _chooseColor : _normalColor;
            }
        }

        /// <summary>
        ///     Monobehavior Awake方法
        /// </summary>
        private void Awake()
        {
            _toggle = GetComponent<Toggle>();
            if (_toggle != null)
            {
                _toggle.onValueChanged.AddListener(OnToggle);
                // Applying the current state at once makes the text match before the first change
                // event.
                OnToggle(_toggle.isOn);
            }
            else
            {
                // When no Toggle is found this logs an error, and OnToggle is never registered.
                Debug.LogError("找不到 Toggle.");
            }
        }
    }
}
