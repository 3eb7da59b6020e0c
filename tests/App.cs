using System;
using System.IO;
using System.Linq;
using Fensabex.Infrastructure;
using StubPlayer;
using StubServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fensabex.Tests
{
    /// <summary>
    /// The app on the stand-in phone, as the player runs it, with frames in fixed steps: a fresh
    /// PLAYER_DATA of its own, the backend stand-in on loopback, everything printed captured.
    /// </summary>
    public sealed class App : IDisposable
    {
        private const int Port = 5181;
        private static readonly string ServerData = Path.Combine(AppContext.BaseDirectory, "data");
        private readonly StringWriter _output = new StringWriter();
        private readonly TextWriter _console = Console.Out;

        public App(bool serverUp = true, bool firstRun = true, string playerData = null, bool boot = true)
        {
            PlayerData = playerData ?? Directory.CreateTempSubdirectory("player").FullName;
            if (!firstRun)
            {
                File.WriteAllText(Path.Combine(PlayerData, "PlayerPrefs.json"), "{\"IsStartGuide\":1}");
            }
            Environment.SetEnvironmentVariable("PLAYER_DATA", PlayerData);
            Environment.SetEnvironmentVariable("STUB_HOSTS", $"app-server.example=127.0.0.1:{Port}");
            Console.SetOut(TextWriter.Synchronized(_output));
            Server = new BackendServer(Port, ServerData);
            if (serverUp)
            {
                Server.Start();
            }
            Phone.Wait = Engine.RunFixed;
            if (boot)
            {
                Phone.Boot();
            }
            else
            {
                Engine.Reset();
            }
        }

        public string PlayerData { get; }

        public BackendServer Server { get; }

        public string Output => _output.ToString();

        /// <summary>
        /// Boots to the main menu (a phone with a first run behind it).
        /// </summary>
        public static App AtMainMenu()
        {
            var app = new App(firstRun: false);
            Assert.True(app.Until(() => app.Gui<Application.Modules.Main.MainGui>()?.IsOpened == true, 15), "the main menu did not open");
            return app;
        }

        public string Run(params string[] commands)
        {
            string screen = null;
            foreach (var command in commands)
            {
                screen = Phone.Run(command) ?? screen;
            }
            return screen;
        }

        /// <summary>
        /// Runs frames until the condition holds, for at most that many seconds of engine time.
        /// </summary>
        public bool Until(Func<bool> condition, float seconds)
        {
            for (var t = 0f; t < seconds && !Engine.QuitRequested; t += 0.1f)
            {
                if (condition())
                {
                    return true;
                }
                Engine.RunFixed(0.1f);
            }
            return condition();
        }

        public T Gui<T>() where T : BaseGui => GuiManager.Instance?.GetGui(typeof(T).Name) as T;

        /// <summary>
        /// The active object of that name, or "parent/name" (the last in hierarchy order), or null.
        /// </summary>
        public static GameObject Find(string path)
        {
            var parts = path.Split('/');
            return Enumerable.Range(0, UnityEngine.SceneManagement.SceneManager.sceneCount)
                .SelectMany(i => UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).GetRootGameObjects())
                .SelectMany(root => root.GetComponentsInChildren<Transform>())
                .LastOrDefault(t => t.name == parts[parts.Length - 1] && (parts.Length == 1 || t.parent?.name == parts[0]))?.gameObject;
        }

        public static string Text(string name) => Find(name).GetComponent<UnityEngine.UI.Text>().text;

        public void Dispose()
        {
            Server.Stop();
            Engine.Reset();
            Console.SetOut(_console);
            Directory.Delete(PlayerData, true);
        }
    }
}
