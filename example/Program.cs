// The start: does Unity's part. Builds the scenes, loads one, runs its frames, prints the screen.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>args[0]: the scene (default SR_LoadingScreen); args[1]: the seconds to run (default 5).</summary>
    public static void Main(string[] args)
    {
        Host.Reset();
        Scenes.AddAll();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "SR_LoadingScreen");
        // The engine writes the log to the console as it comes.
        Host.Run(args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 5f);
        Console.WriteLine("--- screen: " + SceneManager.GetActiveScene().name + " ---");
        Console.WriteLine(Host.Screen());
    }
}
