// Entry point of the stand-in (working replacement) for the app's backend and resource server:
// reads SERVER_PORT / --port and SERVER_DATA, serves on loopback until the process is stopped.
using System;
using System.IO;
using System.Threading;

namespace StubServer
{
    /// <summary>
    /// Runs a <see cref="BackendServer"/> until Ctrl+C, SIGINT or SIGTERM.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Starts the server. Port: <c>--port N</c>, else SERVER_PORT, else 5080.
        /// Data folder: SERVER_DATA, else the <c>data</c> folder beside the executable.
        /// </summary>
        public static int Main(string[] args)
        {
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });

            int port = 5080;
            string portText = Environment.GetEnvironmentVariable("SERVER_PORT");
            if (args.Length >= 2 && args[0] == "--port")
            {
                portText = args[1];
            }
            if (!string.IsNullOrEmpty(portText) && !int.TryParse(portText, out port))
            {
                Console.Error.WriteLine("Invalid port: " + portText);
                return 2;
            }

            string dataDir = Environment.GetEnvironmentVariable("SERVER_DATA");
            if (string.IsNullOrEmpty(dataDir))
            {
                dataDir = Path.Combine(AppContext.BaseDirectory, "data");
            }

            // Not disposed: ProcessExit may still fire after Main returns.
            ManualResetEvent stopped = new ManualResetEvent(false);
            using (BackendServer server = new BackendServer(port, dataDir))
            {
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stopped.Set();
                };
                AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
                {
                    stopped.Set();
                    server.Stop();
                };

                server.Start();
                Console.WriteLine("Server listening on " + server.Url + " (data: " + server.DataDir + ")");
                stopped.WaitOne();
                server.Stop();
            }
            return 0;
        }
    }
}
