// Stand-in for the host game: only the members that the mod and its host call.
namespace MegaCrit.Sts2.Core.Nodes;

/// <summary>The game's root node; the last one made is the instance.</summary>
public class NGame : Godot.Node
{
    public NGame()
    {
        Instance = this;
    }

    public static NGame? Instance { get; private set; }
}
