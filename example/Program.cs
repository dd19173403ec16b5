using System;
using UnityEngine;

/// <summary>
/// The console host: plays the engine's part. It loads the boot scene (or, given KeepAlive, the HTTP
/// library's sample scene), runs frames, then takes one line at a time from standard input (tap,
/// drag, wait or a console command) until input ends.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 && args[0] == "KeepAlive" ? "KeepAlive" : "Boot");
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Host.Run(line);
        }
    }
}
