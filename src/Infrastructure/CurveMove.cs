/*
 * Moves this object along a curved path toward endPoint: Reset plans the flight, and FixedUpdate
 * then applies constant x and y velocity plus z velocity that grows by g each second. Reset does
 * not set transform.localPosition, so the motion is added to wherever the object already is, and
 * nothing moves until Reset sets isSlerp.
 */
using UnityEngine;

namespace Fensabex.Infrastructure
{
    public class CurveMove : MonoBehaviour
    {

        public Transform startPoint, endPoint;

        Vector3 startPos, endPos;
        Vector3 Gravity,
                speed,
                currentAngle;
        float dTime = 0;
        public float g = -2;
        public float ShotSpeed = 2;

        /// <summary>
        /// 飞行时间
        /// </summary>
        float time;

        public bool isSlerp
        {
            get;
            set;
        }

        public void Reset(Vector3 startDetla, Vector3 endDelta)
        {
            dTime = 0f;
            startPos = startPoint.localPosition + startDetla;
            endPos = endPoint.localPosition + endDelta;
            isSlerp = true;
            // Flight time is the straight-line distance divided by ShotSpeed. If both points
            // coincide, time is zero and the velocity components become NaN.
            time = Vector3.Distance(startPos, endPos) / ShotSpeed;
            // The z term cancels the pull of g over the whole flight. For example, with time 2 and
            // g -2, it adds 0.5*2*2 = 2 to z velocity.
            speed = new Vector3((endPos.x - startPos.x) / time, (endPos.y - startPos.y) / time, (endPos.z - startPos.z) / time - 0.5f * g * time);
            Gravity = Vector3.zero;
        }

        private void FixedUpdate()
        {

            if (!isSlerp)
            {
                return;
            }

            Gravity.z = g * (dTime += Time.fixedDeltaTime);

            transform.localPosition += (speed + Gravity) * Time.fixedDeltaTime;

            // The flight stops only when local y reaches 0.2 above endPoint's local y.
            if (transform.localPosition.y >= endPoint.localPosition.y+.2f)
            {
                isSlerp = false;
            }
        }
    }
}
