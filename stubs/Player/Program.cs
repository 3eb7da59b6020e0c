// Stand-in player: the entry point. Commands come as arguments, else one per line on standard
// input; frames run in real time between them, and the player ends after the last one or when
// the app quits.
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace StubPlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var commands = new BlockingCollection<string>();
            if (args.Length > 0)
            {
                foreach (var command in args)
                {
                    commands.Add(command);
                }
                commands.CompleteAdding();
            }
            else
            {
                new Thread(() =>
                {
                    string line;
                    while ((line = System.Console.ReadLine()) != null)
                    {
                        commands.Add(line);
                    }
                    commands.CompleteAdding();
                }) { IsBackground = true }.Start();
            }

            Phone.Boot();
            while (!Engine.QuitRequested)
            {
                if (commands.TryTake(out var command))
                {
                    Debug.Log("[player] > " + command);
                    var screen = Phone.Run(command);
                    if (screen != null)
                    {
                        System.Console.Write(screen);
                    }
                }
                else if (commands.IsCompleted)
                {
                    break;
                }
                else
                {
                    Engine.RunRealTime(1f / 40);
                }
            }
            return 0;
        }
    }
}
