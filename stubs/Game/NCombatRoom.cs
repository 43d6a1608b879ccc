// Stand-in for the host game: only the members that the mod and its host call.
namespace MegaCrit.Sts2.Core.Nodes.Rooms;

/// <summary>The combat room on screen, with its UI; the host sets the instance while in combat.</summary>
public class NCombatRoom : Godot.Node
{
    public NCombatRoom()
    {
        AddChild(Ui);
    }

    public static NCombatRoom? Instance { get; set; }
    public Godot.Control Ui { get; } = new Godot.Control { Name = "CombatUi" };
}
