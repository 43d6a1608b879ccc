// Stand-in for the host game: only the members that the mod and its host call.
using System.Collections.Generic;
using MegaCrit.Sts2.Core.Entities.Players;

namespace MegaCrit.Sts2.Core.Runs;

public interface IRunState
{
    IReadOnlyList<Player> Players { get; }
}

public class RunState : IRunState
{
    public RunState(params Player[] players)
    {
        Players = players;
    }

    public IReadOnlyList<Player> Players { get; }
}
