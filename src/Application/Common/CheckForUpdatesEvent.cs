/*
 * Marker events with no data; LoadingGui publishes the first and StartupGui the second.
 */
namespace Fensabex.Application.Common
{
    public class CheckForUpdatesCompleteEvent
    {
    }
    
    public class StartupCompleteEvent
    {
    }
}
