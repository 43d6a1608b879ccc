// Stand-in for the host game: only the members that the mod and its host call.
namespace MegaCrit.Sts2.Core.Logging;

/// <summary>The game log; here it writes its lines to the console.</summary>
public static class Log
{
    public static void Info(string message)
    {
        System.Console.WriteLine("[INFO] " + message);
    }

    public static void Warn(string message)
    {
        System.Console.WriteLine("[WARN] " + message);
    }
}
