/*
 * Fades the Logo and Text images from transparent to opaque over half a second and publishes
 * StartupCompleteEvent once both the fade and the kernel load are done, in either order.
 */
using Fensabex.Infrastructure;
using uFrame.Kernel;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Fensabex.Application.Common
{
    public class StartupGui : uFrameComponent
    {
        public Image Logo;

        public Image Text;
        
        private bool _isAnimationReady;
        private bool _isKernelLoaded;

        protected override void Start()
        {
            base.Start();
            
            // Zero-duration fades set alpha to 0 at once before the fade-in starts.
            Logo.DOFade(0, 0);
            Text.DOFade(0, 0);

            Text.DOFade(1, 0.5f).SetEase(Ease.Linear);
            Logo.DOFade(1, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                _isAnimationReady = true;
                Debug.Log("Animation is ready.");
                
                Check();
            });
        }

        public override void KernelLoaded()
        {
            base.KernelLoaded();

            _isKernelLoaded = true;
            Debug.Log("Kernel Loaded.");
            
            Check();
        }

        private void Check()
        {
            // Only the later of the two callbacks finds both flags set.
            if (_isAnimationReady && _isKernelLoaded)
            {
                Publish(new StartupCompleteEvent());
            }
        }
    }
}
