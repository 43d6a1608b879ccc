using System;
using System.IO;
using System.Runtime.CompilerServices;
using ChaosMod.Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChaosMod.Tests;

/// <summary>Starts the game's part once, as the host does, with its user data in a folder of its own.</summary>
internal static class Game
{
    [ModuleInitializer]
    internal static void Start()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("xcskin").FullName);
        Host.LoadMod();
    }

    /// <summary>Fires the events through the host and returns what was printed.</summary>
    internal static string Fire(params string[] events)
    {
        return Printed(() => Array.ForEach(events, Host.Fire));
    }

    internal static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }

        return printed.ToString();
    }
}
