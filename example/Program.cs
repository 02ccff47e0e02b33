// The start: builds the game's two scenes in code and drives the frames from commands typed on standard input.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        int? seed = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--seed")
            {
                seed = int.Parse(args[i + 1]);
            }
        }
        Host.Start(seed);
        Console.WriteLine(Host.Status());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Host.Execute(line))
            {
                return;
            }
        }
        UnityEngine.Engine.Quit();
    }
}
