/*
 * Interface with a single parameterless void method, Cleanup, for implementers to provide.
 */
namespace Fensabex.Infrastructure
{
    public interface ICleanup
    {
        void Cleanup();
    }
}
