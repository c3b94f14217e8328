// The start: does the host's part. It builds the main scene in the start mode given as the first
// argument (arMode, flightMode, groundMode, gpsMode, galleryMode, mapMode; flightMode by default),
// runs three seconds of frames and prints the engine's log and what the scene shows.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string[] modes = { "arMode", "flightMode", "groundMode", "gpsMode", "galleryMode", "mapMode" };
        NavManager.NavState mode = NavManager.NavState.flightMode;
        if (args.Length > 0 && (Array.IndexOf(modes, args[0]) < 0 || !Enum.TryParse(args[0], out mode)))
        {
            Console.Error.WriteLine("unknown start mode " + args[0] + "; usage: dotnet run --project example [" + string.Join("|", modes) + "]");
            return 2;
        }
        Host.Reset(Path.Combine(Path.GetTempPath(), "visit-guide-start"));
        Host.SetScreen(1280, 800);
        Host.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        MainScene scene = MainScene.Build(mode);
        Host.Step(90, 1f / 30f);
        Console.WriteLine("--");
        Console.WriteLine(scene.Describe());
        return 0;
    }
}
