/*
 * Scene class for the Main scene, adding nothing to MainBase.
 */
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
    public class Main : MainBase
    {
    }
}
