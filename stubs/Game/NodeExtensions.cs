// Stand-in for the host game: only the members that the mod and its host call.
using Godot;

namespace MegaCrit.Sts2.Core.Helpers;

public static class NodeExtensions
{
    /// <summary>Frees a node that is still valid, and leaves a freed one alone.</summary>
    public static void QueueFreeSafely(this Node node)
    {
        if (GodotObject.IsInstanceValid(node))
        {
            node.QueueFree();
        }
    }

    public static void AddChildSafely(this Node parent, Node child)
    {
        parent.AddChild(child);
    }
}
