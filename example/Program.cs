// The player's start: loads the Splash scene in a data folder of its own (the first argument, or
// ~/.clothinglovers) and runs one command a line from standard input until quit.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        var dataPath = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".clothinglovers");
        Print(Player.Start(dataPath));
        string line;
        while (!EngineHost.quit && (line = Console.ReadLine()) != null)
        {
            Print(Player.Run(line));
        }
    }

    static void Print(string text)
    {
        if (text.Length > 0)
        {
            Console.WriteLine(text);
        }
    }
}
