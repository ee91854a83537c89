using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: builds the first scene, steps frames of 1/60 s and prints the log until the
/// "Splash" scene is loaded (exit 0), or gives up after a minute of game time (exit 1).
/// </summary>
public static class Program
{
    public static int Main()
    {
        Console.WriteLine("Data folder: " + Engine.DataPath);
        FirstScene.Build();
        for (int frame = 0; frame < 3600; frame++)
        {
            Engine.Step(1f / 60f);
            if (SceneManager.GetActiveScene().name == "Splash")
            {
                Console.WriteLine("Splash reached after " + (frame + 1) + " frames.");
                return 0;
            }
        }
        Console.WriteLine("Splash was not reached.");
        return 1;
    }
}
