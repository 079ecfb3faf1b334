// The start: builds the scene, starts it, then reads the user's commands until the end of input
// or Application.Quit.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        SceneBuilder.Load();
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                string output = Host.Execute(line);
                if (output != null)
                    Console.WriteLine(output);
            }
            catch (Exception e)
            {
                Console.WriteLine("? " + e.Message);
            }
        }
    }
}
