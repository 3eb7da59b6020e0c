// Stand-in (plain) for Vuforia, which can't be had here: the phone's AR camera is a device and is
// not rebuilt. CameraDevice keeps and prints its state and torch; the rest hold their values.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// Only sets the flag, logs it and always returns true, unlike Vuforia, which starts the device
    /// camera and can fail.
    /// </summary>
    public sealed class CameraDevice
    {
        public static CameraDevice Instance { get; private set; } = new CameraDevice();

        public bool IsInitialized { get; private set; }

        public bool IsStarted { get; private set; }

        public bool IsTorchOn { get; private set; }

        internal static void Reset() => Instance = new CameraDevice();

        public bool Init()
        {
            IsInitialized = true;
            Debug.Log("[camera] init");
            return true;
        }

        public bool Deinit()
        {
            IsInitialized = false;
            Debug.Log("[camera] deinit");
            return true;
        }

        public bool Start()
        {
            IsStarted = true;
            Debug.Log("[camera] start");
            return true;
        }

        public bool Stop()
        {
            IsStarted = false;
            Debug.Log("[camera] stop");
            return true;
        }

        public bool SetFlashTorchMode(bool on)
        {
            IsTorchOn = on;
            Debug.Log("[camera] torch " + (on ? "on" : "off"));
            return true;
        }
    }

    public sealed class VuforiaARController
    {
        private readonly List<Action> _startedCallbacks = new List<Action>();

        public static VuforiaARController Instance { get; } = new VuforiaARController();

        /// <summary>
        /// Stored callbacks are never invoked here, unlike Vuforia, which calls them after it
        /// starts.
        /// </summary>
        public void RegisterVuforiaStartedCallback(Action callback) => _startedCallbacks.Add(callback);

        public void UnregisterVuforiaStartedCallback(Action callback) => _startedCallbacks.Remove(callback);
    }

    public sealed class VuforiaBehaviour : MonoBehaviour
    {
    }

    public sealed class VuforiaManager
    {
        public static VuforiaManager Instance { get; } = new VuforiaManager();

        public Transform ARCameraTransform { get; set; }
    }
}
