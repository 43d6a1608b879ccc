// Stand-in for the host game: only the members that the mod and its host call.
using MegaCrit.Sts2.Core.Entities.Players;

namespace MegaCrit.Sts2.Core.Entities.Creatures;

/// <summary>A player's creature, or a monster when it has no player.</summary>
public class Creature
{
    public Creature(Player? player)
    {
        Player = player;
    }

    public Player? Player { get; }
    public bool IsPlayer => Player != null;
}

public class DamageResult
{
    public int UnblockedDamage { get; init; }
    public int OverkillDamage { get; init; }
}
