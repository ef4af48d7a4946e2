using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: `dotnet run --project example` for the full title menu, `-- demo` for the demo's.
// It registers the scenes, loads the title and reads the player's lines from standard input.
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register(args.Length > 0 && args[0] == "demo");
        Host.onSceneLoaded = Commands.SceneLoaded;
        SceneManager.LoadScene(0);
        Commands.Frames(0.6f);
        Console.WriteLine(Commands.Help);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                if (!Commands.Run(line))
                    break;
            }
            catch (Exception e)
            {
                Console.WriteLine("? " + e.Message);
            }
        }
    }
}
