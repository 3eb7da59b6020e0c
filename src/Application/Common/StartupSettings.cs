/*
 * Settings class for the Startup scene, adding nothing to StartupSettingsBase.
 */
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
    public class StartupSettings : StartupSettingsBase
    {
    }
}
