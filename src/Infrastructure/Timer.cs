/*
 * Coroutine-driven repeating timer. Play(offset) splits an elapsed offset into whole ticks
 * (crtCount) and a partial tick (crtTime), backdates startTime, and starts Run. Run waits out the
 * partial tick, then one interval per tick, calling OnTimer each time. OnTimer counts ticks and
 * fires onTimer; on the last tick of a finite timer it stops and fires onTimerComplete. Stop
 * freezes progress in crtTime so that Play() can resume from the time property; repeatCount 0
 * means run forever.
 */
using System.Collections;
using UnityEngine;
using Notifier = FensaBex.Common.Delegates.Notifier;

namespace Fensabex.Infrastructure
{
    public class Timer : MonoBehaviour
    {

        public Notifier onTimer;
        public Notifier onTimerReset;
        public Notifier onTimerComplete;

        public float interval;
        public int repeatCount;

        protected float startTime;
        protected int crtCount;
        protected float crtTime;

        public bool running;

        public bool forever
        {
            get { return repeatCount == 0; }
        }

        public float time
        {
            get
            {
                if (running)
                {
                    // Elapsed seconds: whole ticks plus the time since the last tick while
                    // running, or the frozen partial tick when stopped. With interval 2, crtCount
                    // 3 and 0.5 s since startTime, it returns 6.5.
                    return crtCount * interval + Time.time - startTime;
                }
                else
                {
                    return crtCount * interval + crtTime;
                }
            }
        }

        public int count
        {
            get
            {
                return crtCount;
            }
        }

        public bool complete
        {
            get
            {
                if (forever)
                {
                    return false;
                }
                return crtCount == repeatCount;
            }
        }

        //
        // 释放计时器,停止计时并清理监听
        // 
        public void Dispose()
        {
            ClearCoroutine();
            ClearNotifiers();
        }

        //
        // 计时器销毁时回调,清理监听
        // 
        protected void OnDestroy()
        {
            ClearNotifiers();
        }

        //
        // 重置并停止计时器
        // 
        public void Reset()
        {
            // Progress is zeroed and the timer is left stopped; onTimerReset fires afterwards,
            // whereas ResetPlay restarts from 0 before firing it.
            if (running)
                ClearCoroutine();
            crtCount = 0;
            crtTime = 0.0f;
            startTime = 0f;
            OnTimerReset();
        }

        //
        // 重置并运行计时器
        // 
        public void ResetPlay()
        {
            Play(0.0f);
            OnTimerReset();
        }

        //
        // 关闭计时器,若有需要强改进度
        // 
        public void Stop()
        {
            if (running)
            {
                ClearCoroutine();
                crtTime = Time.time - startTime;
                // Clamped just under interval so that a resumed Play(time) lands in the same tick
                // rather than counting an extra one.
                if (crtTime >= interval)
                    crtTime = interval - 0.00001f;
            }
        }

        //
        // 使用当前进度开启计时
        // 
        public void Play()
        {
            if (running == false)
                Play(time);
        }

        //
        // 使用设置的进度开启计时
        // 
        public void Play(float offset)
        {
            if (running)
                ClearCoroutine();

            // Negative offsets become 0; finite timers are capped at interval * repeatCount. With
            // interval 2 and repeatCount 3, offset 5 gives crtCount 2 and crtTime 1, so Run waits
            // 1 s and fires the third and final tick. Offset 7 is capped to 6, giving crtCount 3,
            // and no coroutine starts.
            if (offset < 0.0f)
                offset = 0.0f;
            else if (offset > 0.0f && !forever)
            {
                float duration = this.interval * this.repeatCount;
                if (offset > duration)
                    offset = duration;
            }
            crtCount = Mathf.FloorToInt(offset / interval);
            crtTime = offset % interval;
            startTime = Time.time - crtTime;

            if (crtCount < repeatCount || forever)
            {
                StartCoroutine(Run());
                running = true;
            }
        }

        // 开始运行
        IEnumerator Run()
        {
            while (true)
            {
                if (crtTime > 0)
                {
                    yield return new WaitForSeconds(interval - crtTime);
                    OnTimer();
                    crtTime = 0;
                }

                yield return new WaitForSeconds(interval);
                OnTimer();
            }
        }

        // 计时时更新
        private void OnTimer()
        {
            crtCount++;
            // startTime is refreshed on each non-final tick so that the time property measures
            // from the latest tick.
            if (!forever && crtCount >= repeatCount)
            {
                ClearCoroutine();
            }
            else
            {
                startTime = Time.time;
            }

            if (onTimer != null) onTimer();

            if (onTimerComplete != null && !forever)
            {
                if (crtCount >= repeatCount)
                    onTimerComplete();
            }
        }

        // 重置时更新
        private void OnTimerReset()
        {
            if (onTimerReset != null) onTimerReset();
        }

        // 清理监听
        public void ClearNotifiers()
        {
            onTimer = null;
            onTimerComplete = null;
            onTimerReset = null;
        }

        // 结束计时
        private void ClearCoroutine()
        {
            StopAllCoroutines();
            running = false;
        }
    }
}
