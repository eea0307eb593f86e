/*
 * Runs the scene named by the first argument, tutorial or menu, and prints each line its Play
 * yields; any other or missing argument prints the usage and exits with 2.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Starts a scene as Unity would: "tutorial" or "menu".
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "";
        IEnumerable<string> run = scene == "tutorial" ? new TutorialScene().Play() : scene == "menu" ? new MenuScene().Play() : null;
        if (run == null)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- tutorial|menu");
            return 2;
        }
        foreach (string line in run)
        {
            Console.WriteLine(line);
        }
        return 0;
    }
}
