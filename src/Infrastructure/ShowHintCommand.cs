/*
 * Event payload that carries a hint message; Toast subscribes to it and shows Message.
 */
using uFrame.Kernel;

namespace Fensabex.Infrastructure
{
    public class ShowHintCommand
    {
        public ShowHintCommand(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }
}
