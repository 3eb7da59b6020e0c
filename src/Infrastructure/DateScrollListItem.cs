/*
 * Each frame an item measures its vertical distance to the target marker and styles itself from
 * it. Under 25 units it claims the selection in its DateScrollList, scales to 1.3 and turns dark.
 * From 25 to 60 it goes back to scale 1 and turns gray. Beyond 60 nothing changes, so the item
 * keeps its last look.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    public class DateScrollListItem : MonoBehaviour
    {
        public DateScrollList DateScrollList;

        [Range(1f, 2f)] public float mSize = 1f; //缩放值

        public Transform mTarget;
        private Text mText;

        public int mValue; //文本值

        private readonly Color mBlack = new Color(0.24444444f, 0.24444444f, 0.24444444f); //黑颜色
        private readonly Color mGray = new Color(0.64f, 0.64f, 0.64f); //灰颜色

        private void Awake()
        {
            mText = GetComponent<Text>();
        }

        /*
             * 注：所有方块之间的绝对值x2 <=60 ，否则可能表现不同
             */
        private void Update()
        {
            var distance = Mathf.Abs(mTarget.position.y - transform.position.y);

            if (distance <= 60) //绝对值 <=60 才连续，否则突变
            {
                if (distance < 25) //绝对值 <25 就选中，否则灰色
                {
                    // This runs every frame while the item is centered; SetObj raises its change
                    // event only when this object differs from the cached one.
                    DateScrollList.SetObj(gameObject, mValue);
                    transform.localScale = new Vector3(1.3f, 1.3f, 1);
                    mText.color = mBlack;
                }
                else
                {
                    ChangeObj(distance);
                }
            }
        }

        /// <summary>
        ///     未选中时
        /// </summary>
        /// <param name="n"></param>
        private void ChangeObj(float n)
        {
            mText.color = mGray;
            transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
