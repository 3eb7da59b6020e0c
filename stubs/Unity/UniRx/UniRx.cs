// Stand-in (working replacement) for UniRx, which can't be had here: Observable.Timer, Interval and
// FromCoroutine on the main loop's time, Subject, Subscribe(Action) and disposal.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>
        /// Emits 0 once after dueTime of engine time, then completes.
        /// </summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return FromCoroutine<long>(observer => TimerRoutine(observer, (float)dueTime.TotalSeconds, null));
        }

        /// <summary>
        /// Emits 0, 1, 2 … every period of engine time until disposed.
        /// </summary>
        public static IObservable<long> Interval(TimeSpan period)
        {
            return FromCoroutine<long>(observer => TimerRoutine(observer, (float)period.TotalSeconds, (float)period.TotalSeconds));
        }

        private static IEnumerator TimerRoutine(IObserver<long> observer, float dueTime, float? period)
        {
            yield return new WaitForSeconds(dueTime);
            observer.OnNext(0);
            if (period == null)
            {
                observer.OnCompleted();
                yield break;
            }
            for (long i = 1; ; i++)
            {
                yield return new WaitForSeconds(period.Value);
                observer.OnNext(i);
            }
        }

        /// <summary>
        /// Runs the coroutine on the main loop for each subscription; disposing stops it.
        /// </summary>
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine)
        {
            return new AnonymousObservable<T>(observer =>
            {
                var host = Engine.Host;
                var running = host.StartCoroutine(coroutine(observer));
                return new AnonymousDisposable(() => host.StopCoroutine(running));
            });
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext));
        }
    }

    /// <summary>
    /// Passes each value to every current subscriber.
    /// </summary>
    public sealed class Subject<T> : IObservable<T>, IObserver<T>, IDisposable
    {
        private readonly List<IObserver<T>> _observers = new List<IObserver<T>>();
        private bool _completed;

        public void OnNext(T value)
        {
            foreach (var observer in _observers.ToArray())
            {
                observer.OnNext(value);
            }
        }

        public void OnError(Exception error)
        {
            foreach (var observer in _observers.ToArray())
            {
                observer.OnError(error);
            }
            _observers.Clear();
            _completed = true;
        }

        public void OnCompleted()
        {
            foreach (var observer in _observers.ToArray())
            {
                observer.OnCompleted();
            }
            _observers.Clear();
            _completed = true;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            // A late subscriber gets OnCompleted here even after OnError or Dispose. UniRx's
            // Subject instead passes the stored error to such a subscriber, and throws
            // ObjectDisposedException once it has been disposed.
            if (_completed)
            {
                observer.OnCompleted();
                return new AnonymousDisposable(() => { });
            }
            _observers.Add(observer);
            return new AnonymousDisposable(() => _observers.Remove(observer));
        }

        public void Dispose()
        {
            _observers.Clear();
            _completed = true;
        }
    }

    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> _subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
        {
            _subscribe = subscribe;
        }

        public IDisposable Subscribe(IObserver<T> observer) => _subscribe(observer);
    }

    internal sealed class AnonymousObserver<T> : IObserver<T>
    {
        private readonly Action<T> _onNext;

        public AnonymousObserver(Action<T> onNext)
        {
            _onNext = onNext;
        }

        public void OnNext(T value) => _onNext(value);

        /// <summary>
        /// UniRx's Subscribe(onNext) rethrows an error that reaches it; here the error is only
        /// logged and goes no further.
        /// </summary>
        public void OnError(Exception error) => Debug.LogException(error);

        public void OnCompleted()
        {
        }
    }

    internal sealed class AnonymousDisposable : IDisposable
    {
        private Action _dispose;

        public AnonymousDisposable(Action dispose)
        {
            _dispose = dispose;
        }

        public void Dispose()
        {
            _dispose?.Invoke();
            _dispose = null;
        }
    }
}
