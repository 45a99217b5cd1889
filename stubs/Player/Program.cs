// Stand-in for the Unity player: boots the game and reads commands from standard input, one a line.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    /// <summary>Options: --save DIR (the save folder, default ./save), --speed N (game time N times real time).</summary>
    public static void Main(string[] args)
    {
        float speed = 1f;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--save") Application.persistentDataPath = args[i + 1];
            if (args[i] == "--speed") speed = float.Parse(args[i + 1], CultureInfo.InvariantCulture);
        }
        Console.OutputEncoding = System.Text.Encoding.UTF8;

        PlayerCommands player = new PlayerCommands(Console.Out, speed);
        MainScene.Register();
        MainScene.Boot();
        // The start loads every table, one a frame: it may take longer than a command.
        player.Settle(10f);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line.Trim());
            if (!player.Execute(line))
            {
                return;
            }
        }
    }
}
