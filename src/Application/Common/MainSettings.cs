/*
 * Settings class for the Main scene, adding nothing to MainSettingsBase.
 */
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
    public class MainSettings : MainSettingsBase
    {
    }
}
