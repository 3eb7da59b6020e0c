/*
 * UniRx helpers: Delay runs the action once after the given seconds; Interval runs it every given
 * seconds, starting after one period.
 */
using System;
using UniRx;

namespace Fensabex.Infrastructure
{
    public static class Tools
    {
        //延时方法
        public static void Delay(float second, Action action)
        {
            Observable.Timer(TimeSpan.FromSeconds(second))
                .Subscribe(_ => action());
        }

        //间隔指定时长
        public static void Interval(float second,Action action)
        {
            Observable.Interval(TimeSpan.FromSeconds(second)).Subscribe(_ => action());
        }
    }
}
