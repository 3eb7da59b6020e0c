/*
 * Loader for the CheckForUpdates scene whose load and unload steps finish at once and do no work.
 */
using System;
using System.Collections;
using UnityEngine;
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
    public class CheckForUpdatesLoader : CheckForUpdatesLoaderBase
    {
        /// <summary>
        /// Ends immediately, so progressDelegate is never called.
        /// </summary>
        protected override IEnumerator LoadScene(CheckForUpdates scene, Action<float, string> progressDelegate)
        {
            yield break;
        }

        protected override IEnumerator UnloadScene(CheckForUpdates scene, Action<float, string> progressDelegate)
        {
            yield break;
        }
    }
}
