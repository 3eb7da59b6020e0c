/*
 * Registers one new instance each of the persistence, setting, GUI, common and video URL services
 * in the kernel container when this loader runs.
 */
using Fensabex.Application.Settings;
using Fensabex.Application.SharePic;
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
    public class CommonLoader : SystemLoader
    {
        public override void Load()
        {
            base.Load();

            Container.RegisterService(new PersistenceService());
            Container.RegisterService(new SettingService());
            Container.RegisterService(new GuiService());
            Container.RegisterService(new CommonService());
            Container.RegisterService(new VideoUrlService());
        }
    }
}
