/*
 * Typewriter effect for the Text on this object. SetTalkText stores the string and a per-character
 * interval. FixedUpdate then reveals one more leading character whenever accumulated time reaches
 * that interval, and stops after the full string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fensabex.Infrastructure
{
    //字符动画
    public class TalkText : MonoBehaviour
    {
        private float invelTime = 0f;   //字符和字符间的间隔
        private float countTime = 0;
        private Text text;              //Text组件
        private float time;             // 时间
        private string txt;             //显示文本内容
        private int txtLength = 0;      //文本长度
        private bool isEnable;          //是否开始进行动画显示

        private void Start()
        {
        }

        /// <summary>
        /// 调用此方法向Text字符输入文本内容
        /// </summary>
        /// <param name="txt">字符内容</param>
        /// <param name="time">显示字符用时</param>
        public void SetTalkText(string txt, float time)
        {
            if (null == this.text)
            {
                text = transform.GetComponent<Text>();
            }
            text.text = "";
            this.txt = txt;
            // Two seconds are held back from the total: a time of 7 over 10 characters gives 0.5
            // seconds per step.
            invelTime = (time - 2.0f) / txt.Length;
            txtLength = 0;
            isEnable = true;
        }

        private void FixedUpdate()
        {
            if (!isEnable)
            {
                return;
            }
            // 对字符间隔时间进行计时累加,到达invelTime后进行字符显示
            if (null == txt)
            {
                return;
            }
            countTime += Time.deltaTime;
            if (countTime >= invelTime)
            {
                if (txtLength <= txt.Length)
                {
                    // Prefixes of length 0 through txt.Length are shown, so n characters take n +
                    // 1 steps and the first shows nothing. Subtracting invelTime carries leftover
                    // time into the next step.
                    text.text = txt.Substring(0, txtLength++);
                    countTime -= invelTime;
                }
                else
                {
                    isEnable = false;
                    return;
                }
            }
        }
    }
}
