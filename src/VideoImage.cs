/*
 * Remembers a video URL set by the list that draws this cell and, when the cell is clicked, passes
 * that URL to every OnClick subscriber.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fensabex
{
    /// <summary>
    /// 投影室视频图片组件
    /// </summary>
    public class VideoImage : MonoBehaviour, IPointerClickHandler
    {
        public Action<string> OnClick;
        private string _url;
        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick?.Invoke(_url);
        }

        public void SetUrl(string url) {
            _url = url;
        }
    }
}
