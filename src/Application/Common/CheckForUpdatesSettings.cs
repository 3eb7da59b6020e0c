/*
 * Settings class for the CheckForUpdates scene, adding nothing to its base.
 */
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
    public class CheckForUpdatesSettings : CheckForUpdatesSettingsBase
    {
    }
}
