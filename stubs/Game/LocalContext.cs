// Stand-in for the host game: only the members that the mod and its host call.
using System.Linq;
using MegaCrit.Sts2.Core.Entities.Creatures;
using MegaCrit.Sts2.Core.Entities.Players;
using MegaCrit.Sts2.Core.Models;
using MegaCrit.Sts2.Core.Runs;

namespace MegaCrit.Sts2.Core.Context;

/// <summary>Tells the player on this machine from the others.</summary>
public static class LocalContext
{
    public static ulong NetId { get; set; }

    public static Player? GetMe(IRunState runState)
    {
        return runState.Players.FirstOrDefault(player => player.NetId == NetId);
    }

    public static bool IsMe(Creature creature)
    {
        return creature.Player?.NetId == NetId;
    }

    public static bool IsMine(CardModel card)
    {
        return card.Owner?.NetId == NetId;
    }
}
