// Stand-in for the Unity player: `dotnet run --project stubs/Player -- [DIRECTORY_URL]` loads the
// app's scene (`--scene sample` the notification sample's), then runs one command a line.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length == 2 && args[0] == "--scene" && args[1] == "sample")
        {
            SampleScene.Build();
        }
        else
        {
            AppScene.Build(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/api/GetIP");
        }
        EngineHost.Load();
        EngineHost.RunUntilIdle(30);
        Console.WriteLine("Player ready: show, type, toggle, select, slide, press, call, camera, quit");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            Commands.Execute(line);
            EngineHost.RunUntilIdle(30);
        }
    }
}
