using System;
using UnityEngine;

/// <summary>
/// The start: builds a scene of the game (MenuScene unless one is named) and runs the typed
/// commands of standard input, one per line, printing what each returns.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        HostSetup.Register();
        EngineLoop.LoadScene(args.Length > 0 ? args[0] : "MenuScene");
        EngineLoop.Step();
        Console.WriteLine("scene " + EngineLoop.CurrentScene);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                continue;
            if (line.Trim() == "quit" || line.Trim() == "exit")
                break;
            Console.WriteLine(HostCommands.Run(line));
        }
    }
}
