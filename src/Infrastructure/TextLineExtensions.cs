/*
 * Fits UI Text to its rect height by writing trial strings into the component and reading
 * preferredHeight. Every method overwrites text.text as a side effect.
 */
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Fensabex.Infrastructure
{
    public static class TextLineExtensions
    {

        #region 省略号限制固定行数
        /// <summary>
        /// If GetLineText returns empty, the full text fits and is shown unchanged. Otherwise the
        /// overflowing prefix loses its last three characters to make room for "...".
        /// </summary>
        public static void SetTextomit(this Text text, string txt)
        {
            var lineCount = GetMaxLineCount(text);
            var strmid = GetLineText(text, txt, lineCount);
            if (strmid.Length < 3)
            {
                text.text = txt;
                return;
            }
            text.text = strmid.Substring(0, strmid.Length - 3) + "...";
        }
        #endregion
        public static int GetMaxLineCount(this Text textItem)
        {
            Text text = textItem;
            text.text = "";
            // Empty text still reports one line's height, and that height is the unit for counting
            // lines.
            float onelineHeight = text.preferredHeight;

            int MaxLines = (int)((textItem.GetComponent<RectTransform>().sizeDelta.y - onelineHeight) / onelineHeight / text.lineSpacing);
            return 1 + MaxLines;
        }

        public static int GetLineCount(this Text textItem, string text)
        {
            Text textcomp = textItem;
            textcomp.text = "";
            float onelineHeight = textcomp.preferredHeight;
            textcomp.text = text;
            // Measures the given text with the same formula. The component keeps that text
            // afterwards.
            return 1 + (int)((textcomp.preferredHeight - onelineHeight) / onelineHeight / textcomp.lineSpacing);
        }

        public static string GetLineText(this Text textItem, string text, int lineCount)
        {
            Text textcomp = textItem;
            textcomp.text = "";
            float onelineHeight = textcomp.preferredHeight;
            string str = "";
            // Each pass forces a layout rebuild, so the cost grows with text length.
            for (int i = 0; i <= text.Length; i++)
            {
                // Checked before appending, and once more after the last character. Returns empty
                // when the whole string fits, otherwise the text up to and including the character
                // that overflowed.
                if (1 + (int)((textcomp.preferredHeight - onelineHeight) / onelineHeight / textcomp.lineSpacing) > lineCount)
                {
                    str = textcomp.text;

                    break;
                }
                if (i < text.Length) textcomp.text += text[i];
            }
            return str;
        }
    }
}
