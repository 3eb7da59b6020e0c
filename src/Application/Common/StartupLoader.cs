/*
 * Loader for the Startup scene whose load and unload steps end at once, doing no work and never
 * calling progressDelegate.
 */
using System;
using System.Collections;
using UnityEngine;
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
    public class StartupLoader : StartupLoaderBase
    {
        protected override IEnumerator LoadScene(Startup scene, Action<float, string> progressDelegate)
        {
            yield break;
        }

        protected override IEnumerator UnloadScene(Startup scene, Action<float, string> progressDelegate)
        {
            yield break;
        }
    }
}
