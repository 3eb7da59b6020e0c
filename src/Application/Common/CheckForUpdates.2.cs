/*
 * Scene class for the CheckForUpdates scene, adding nothing to CheckForUpdatesBase.
 */
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
    public class CheckForUpdates : CheckForUpdatesBase
    {
    }
}
