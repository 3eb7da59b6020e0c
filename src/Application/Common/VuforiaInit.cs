/*
 * Keeps the last awakened instance in Instance, registers an empty Vuforia-started callback in
 * Awake and removes it in OnDestroy, and lets callers switch the first VuforiaBehaviour found on
 * or off.
 */
using UnityEngine;
using Vuforia;

namespace Fensabex.Application.Common
{
    public class VuforiaInit: MonoBehaviour
    {
        public static VuforiaInit Instance { get; private set; }

        void Awake()
        {
            Instance = this;

            VuforiaARController.Instance.RegisterVuforiaStartedCallback(VuforiaStarted);
        }

        void OnDestroy()
        {
            VuforiaARController.Instance.UnregisterVuforiaStartedCallback(VuforiaStarted);
        }

        public void EnableVuforia()
        {
            // FindObjectOfType skips inactive objects; when none is found the call does nothing.
            var vuforiaBehaviour = FindObjectOfType<VuforiaBehaviour>();
            if (vuforiaBehaviour != null)
            {
                vuforiaBehaviour.enabled = true;
            }
        }

        public void DisableVuforia()
        {
            var vuforiaBehaviour = FindObjectOfType<VuforiaBehaviour>();
            if (vuforiaBehaviour != null)
            {
                vuforiaBehaviour.enabled = false;
            }
        }

        void VuforiaStarted()
        {
        }
    }
}
