/*
 * When the kernel loads, CheckNetwork resolves CommonService, runs one network check and hands the
 * same check to NetErrorGui as its retry action. Each check publishes a CheckNetworkEvent carrying
 * the result, and a failed check also asks the error panel to show itself.
 */
using System;
using uFrame.IOC;
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
    public class CheckNetworkEvent
    {
        public bool IsOK;
    }
    
    public class CheckNetwork: uFrameComponent
    {
        [Inject]
        public CommonService CommonService { get; set; }

        public NetErrorGui NetErrorGui;
        
        public override void KernelLoaded()
        {
            base.KernelLoaded();

            // Resolved here explicitly, replacing whatever the injection set.
            CommonService = uFrameKernel.Container.Resolve<CommonService>();
            
            Check();

            NetErrorGui.SetAction(() =>
            {
                Check();
            });
        }

        private async void Check()
        {
            var isOk = await CommonService.CheckNet();
            
            if (!isOk)
            {
                NetErrorGui.ShowThis();
            }
            
            Publish(new CheckNetworkEvent
            {
                IsOK = isOk
            });
        }
    }
}
