/*
 * Hides its game object while AR scan mode is active: an EnterArScanMode event deactivates it, an
 * ExitArScanMode event reactivates it, and both subscriptions are disposed along with the
 * component.
 */
using Fensabex.Infrastructure;
using uFrame.Kernel;
using UnityEngine;
using UniRx;

namespace Fensabex.Application.Common
{
    public class HideWhenEnterArScanMode : uFrameComponent
    {
        public override void KernelLoaded()
        {
            base.KernelLoaded();

            this.OnEvent<EnterArScanMode>().Subscribe(p =>
            {
                gameObject.SetActive(false);
            }).DisposeWith(this);

            this.OnEvent<ExitArScanMode>().Subscribe(p =>
            {
                gameObject.SetActive(true);
            }).DisposeWith(this);
        }
    }
}
