#pragma warning disable
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using IEnumerator = System.Collections.IEnumerator;
using uFrame.IOC;
using uFrame.Kernel;
using uFrame.Serialization;

namespace Fensabex.Application.Common {
    /// <summary>
    /// The base class for all SceneLoader handlers that handle the Startup scene.  
    /// </summary>
    public class StartupLoaderBase : SceneLoader<Startup>  {
        
        /// <summary>
        /// This method will execute everytime the scene is loaded for the first time.
        /// </summary>
        /// <param name="progressDelegate">The delegate for updating the loading screen progress.</param>
        /// <returns></returns>
        protected override System.Collections.IEnumerator LoadScene(Startup scene, Action<float, string> progressDelegate) {
            // Nothing is loaded here, so the progress delegate is never called for this scene.
            yield break;
        }        

        /// <summary>
        /// This method will execute everytime before the scene is unloaded.
        /// </summary>
        /// <param name="progressDelegate">The delegate for updating the loading screen progress.</param>
        /// <returns></returns>
        protected override System.Collections.IEnumerator UnloadScene(Startup scene, Action<float, string> progressDelegate) {
            yield break;
        }
    }

    /// <summary>
    /// The base class for all SceneLoader handlers that handle the Main scene.  
    /// </summary>
    public class MainLoaderBase : SceneLoader<Main>  {
        
        /// <summary>
        /// This method will execute everytime the scene is loaded for the first time.
        /// </summary>
        /// <param name="progressDelegate">The delegate for updating the loading screen progress.</param>
        /// <returns></returns>
        protected override System.Collections.IEnumerator LoadScene(Main scene, Action<float, string> progressDelegate) {
            yield break;
        }        

        /// <summary>
        /// This method will execute everytime before the scene is unloaded.
        /// </summary>
        /// <param name="progressDelegate">The delegate for updating the loading screen progress.</param>
        /// <returns></returns>
        protected override System.Collections.IEnumerator UnloadScene(Main scene, Action<float, string> progressDelegate) {
            yield break;
        }
    }

    /// <summary>
    /// The base class for all SceneLoader handlers that handle the CheckForUpdates scene.  
    /// </summary>
    public class CheckForUpdatesLoaderBase : SceneLoader<CheckForUpdates>  {
        
        /// <summary>
        /// This method will execute everytime the scene is loaded for the first time.
        /// </summary>
        /// <param name="progressDelegate">The delegate for updating the loading screen progress.</param>
        /// <returns></returns>
        protected override System.Collections.IEnumerator LoadScene(CheckForUpdates scene, Action<float, string> progressDelegate) {
            yield break;
        }        

        /// <summary>
        /// This method will execute everytime before the scene is unloaded.
        /// </summary>
        /// <param name="progressDelegate">The delegate for updating the loading screen progress.</param>
        /// <returns></returns>
        protected override System.Collections.IEnumerator UnloadScene(CheckForUpdates scene, Action<float, string> progressDelegate) {
            yield break;
        }
    }

    /// <summary>
    /// The base class for all Scene's in the application.
    /// </summary>
    public class StartupBase : uFrame.Kernel.Scene  {
        /// <summary>
        /// Every scene in this file names the same kernel scene, so all of them load through one
        /// kernel.
        /// </summary>
        public override string DefaultKernelScene{
            get { return "KernelScene"; }
        }
        
        
        /// <summary>
        /// The cast gives null rather than throwing when the stored settings object has another
        /// type.
        /// </summary>
        public virtual StartupSettings Settings {
            get {
                // Same "as" cast as the other scene bases: a settings object of the wrong type
                // reads back as null.
                return _SettingsObject as StartupSettings;
            }
            set {
                _SettingsObject = value;
            }
        }
    }

    /// <summary>
    /// The base class for all Scene's in the application.
    /// </summary>
    public class MainBase : uFrame.Kernel.Scene  {
        public override string DefaultKernelScene{
            get { return "KernelScene"; }
        }
        
        
        public virtual MainSettings Settings {
            get {
                // Returns null if the stored object is not MainSettings.
                return _SettingsObject as MainSettings;
            }
            set {
                _SettingsObject = value;
            }
        }
    }

    /// <summary>
    /// The base class for all Scene's in the application.
    /// </summary>
    public class CheckForUpdatesBase : uFrame.Kernel.Scene  {
        public override string DefaultKernelScene{
            get { return "KernelScene"; }
        }
        
        
        public virtual CheckForUpdatesSettings Settings {
            get {
                // Returns null if the stored object is not CheckForUpdatesSettings.
                return _SettingsObject as CheckForUpdatesSettings;
            }
            set {
                _SettingsObject = value;
            }
        }
    }

    /// <summary>
    /// Sceene specific settings class.  
    /// </summary>
    public class StartupSettingsBase : uFrame.Kernel.SceneSettings<Startup>  {
    }

    /// <summary>
    /// Sceene specific settings class.  
    /// </summary>
    public class MainSettingsBase : uFrame.Kernel.SceneSettings<Main>  {
    }

    /// <summary>
    /// Sceene specific settings class.  
    /// </summary>
    public class CheckForUpdatesSettingsBase : uFrame.Kernel.SceneSettings<CheckForUpdates>  {
    }
}
