/*
 * Loader for the Main scene whose load and unload steps end at once, doing no work and never
 * calling progressDelegate.
 */
using System;
using System.Collections;
using UnityEngine;
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
    public class MainLoader : MainLoaderBase
    {
        protected override IEnumerator LoadScene(Main scene, Action<float, string> progressDelegate)
        {
            yield break;
        }

        protected override IEnumerator UnloadScene(Main scene, Action<float, string> progressDelegate)
        {
            yield break;
        }
    }
}
