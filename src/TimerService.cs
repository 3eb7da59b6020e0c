/*
 * Keeps a pool of Timer components on one persistent GameObject behind a lazily created singleton.
 * BorrowTimer reuses a returned timer or adds a new one, and ReturnTimer stops, clears, resets and
 * disables a timer before putting it back. Dispose destroys all timers and the holder object, and
 * runs from OnDestroy if it has not already run.
 */
using System.Collections.Generic;
using UnityEngine;
using Fensabex.Infrastructure;
using uFrame.Kernel;

public class TimerService : SystemServiceMonoBehavior
{
    private const string MonoSingleName = "TimerService";
    static GameObject monoSingle;
    static TimerService instance;

    GameObject timerGO;
    List<Timer> freeTimers;

    public override void Setup()
    {
        base.Setup();
    }

    /// <summary>
    /// Set by Dispose so OnDestroy does not dispose twice and ReturnTimer ignores returns
    /// afterwards.
    /// </summary>
    bool destroyed { get; set; }

    public static bool HasInstance
    {
        get { return instance != null; }
    }

    public static TimerService InitInstance()
    {
        return Instance;
    }

    /// <summary>
    /// Finds the host object by name or creates it, then gets or adds the component; Unity runs
    /// Awake during AddComponent, so the pool exists before the first BorrowTimer.
    /// </summary>
    public static TimerService Instance
    {
        get
        {
            if (monoSingle == null)
            {
                monoSingle = GameObject.Find(MonoSingleName);

                if (monoSingle == null)
                {
                    monoSingle = new GameObject();
                    monoSingle.name = MonoSingleName;
                }
            }

            if (instance == null)
            {
                instance = monoSingle.GetComponent<TimerService>();

                if (instance == null)
                {
                    instance = monoSingle.AddComponent<TimerService>();
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// Timers live on their own GameObject so Dispose can destroy them all together; it is kept
    /// across scene loads, as the service is.
    /// </summary>
    protected void Awake()
    {
        timerGO = new GameObject();
        timerGO.name = "TimerCpts";
        DontDestroyOnLoad(timerGO);
        freeTimers = new List<Timer>();
    }

    /// <summary>
    /// After this, freeTimers is null, so BorrowTimer must not be called again; ReturnTimer then
    /// does nothing.
    /// </summary>
    internal void Dispose()
    {
        if (timerGO != null)
        {
            var timers = timerGO.GetComponents<Timer>();
            foreach (var timer in timers)
            {
                timer.Dispose();
            }
            UnityEngine.Object.Destroy(timerGO);
            timerGO = null;
        }
        freeTimers = null;
        destroyed = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (!destroyed)
        {
            Dispose();
        }
    }

    private Timer CreateTimer(float interval, int repeatCount)
    {
        Timer timer = timerGO.AddComponent<Timer>();
        timer.interval = interval;
        timer.repeatCount = repeatCount;
        return timer;
    }

    /// <summary>
    /// Reuses the oldest returned timer first, re-enabling it and applying the new settings; the
    /// caller still attaches handlers and calls Play.
    /// </summary>
    public Timer BorrowTimer(float interval, int repeatCount = 1)
    {
        Timer timer;
        if (freeTimers.Count > 0)
        {
            timer = freeTimers[0];
            freeTimers.RemoveAt(0);
            timer.enabled = true;
            timer.interval = interval;
            timer.repeatCount = repeatCount;
        }
        else
        {
            timer = CreateTimer(interval, repeatCount);
        }

        return timer;
    }

    public void ReturnTimer(Timer timer)
    {
        if (destroyed) return;
        // Stops a timer returned twice from being listed twice in the free list.
        if (freeTimers.IndexOf(timer) != -1)
        {
            Debug.LogError("TimeMgr.ReturnTimer:freeTimers.IndexOf(timer) != -1,退还逻辑出错，请检查逻辑，同一个Timer被多次退还");
            return;
        }
        // Stopping and clearing handlers before the reset keeps old callbacks from firing on the
        // next borrower.
        timer.Stop();
        timer.ClearNotifiers();
        timer.Reset();
        timer.enabled = false;
        freeTimers.Add(timer);
    }
}
