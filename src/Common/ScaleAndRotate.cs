using UnityEngine;
using system = System;
namespace FensaBex.Common
{
    /// <summary>
    /// Two-finger pinch scales the model and the second finger's horizontal drag spins it; one
    /// finger or none leaves it unchanged.
    /// </summary>
    public class ScaleAndRotate : MonoBehaviour {

        private Touch oldTouch1;  //上次触摸点1(手指1)
        private Touch oldTouch2;  //上次触摸点2(手指2)

        void Update(){
            //少于两点触摸，不做计算
            if(Input.touchCount<=1)
            {
                return ;
            }

            //多点触摸, 放大缩小
            var newTouch1 = Input.GetTouch( 0);
            var newTouch2 = Input.GetTouch(1);
            Debug.Log(newTouch1.deltaPosition);
            //第2点刚开始接触屏幕, 只记录，不做处理
            if (newTouch2.phase == TouchPhase.Began)
            {
                // Storing both touches here gives the next frame a baseline, so the first pinch
                // frame never jumps.
                oldTouch2 = newTouch2;
                oldTouch1 = newTouch1;
                return;
            }

            //计算老的两点距离和新的两点间距离，变大要放大模型，变小要缩放模型
            var oldDistance = Vector2.Distance(oldTouch1 .position, oldTouch2 .position);
            var newDistance = Vector2.Distance( newTouch1.position,  newTouch2.position);

            //两个距离之差，为正表示放大手势， 为负表示缩小手势
            var offset = (newDistance - oldDistance)/50;

            var oldScale = transform.localScale;
            var newScale = new Vector3 (oldScale.x + offset, oldScale.y + offset, oldScale.z + offset) ;
            // The scale stays within 5 and 120: a change that takes any axis to 5 or below sets
            // it to 5, and one that takes any axis to 120 or above sets it to 120.
            if(newScale.x>5 && newScale.y>5 && newScale.z>5){
               transform.localScale=newScale;
            }else{
                newScale=Vector3.one*5;
            }
            if(newScale.x<120 && newScale.y<120 && newScale.z<120){
               transform.localScale=newScale;
            }else{
                newScale=Vector3.one*120;
                transform.localScale=newScale;
            }
            //旋转
            Vector2 newPos1 = newTouch2.deltaPosition ;
            // Rotation is about the vertical axis, one degree per pixel of finger 2's horizontal
            // movement.
            transform.Rotate(Vector3.down * newPos1.x);
            //最后，将当前手指1，手指2触摸位置赋给，作为旧的手指触摸点
            oldTouch1 = newTouch1;
            oldTouch2 = newTouch2;
        }
    }
}
