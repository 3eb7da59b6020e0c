/*
 * Scene class for the Startup scene, adding nothing to StartupBase.
 */
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
    public class Startup : StartupBase
    {
    }
}
