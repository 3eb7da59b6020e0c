/*
 * Applies order once, in Start. A UI element gets a Canvas, added if missing, with overrideSorting
 * on and that sortingOrder; otherwise every Renderer on the object and its active children gets
 * it.
 */
using UnityEngine;

namespace Fensabex.Infrastructure
{
	public class UIDepth : MonoBehaviour {

		public bool isUI = true;             // 是否是UGUI组件
		public int order;                    // 排序层级

		void Start()
		{
			if (isUI)
			{
                Canvas canvas = GetComponent<Canvas>();
                if (null == canvas)
                    canvas=gameObject.AddComponent<Canvas>();
                canvas.overrideSorting = true;
                canvas.sortingOrder = order;
            }
			else
			{
				Renderer[] renderers = GetComponentsInChildren<Renderer>();
				foreach (Renderer ren in renderers)
				{
					ren.sortingOrder = order;
				}
			}
		}
	}
}
