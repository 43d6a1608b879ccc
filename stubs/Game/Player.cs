// Stand-in for the host game: only the members that the mod and its host call.
using MegaCrit.Sts2.Core.Entities.Creatures;
using MegaCrit.Sts2.Core.Models;

namespace MegaCrit.Sts2.Core.Entities.Players;

public class Player
{
    public Player(ulong netId, CharacterModel character)
    {
        NetId = netId;
        Character = character;
        Creature = new Creature(this);
    }

    public ulong NetId { get; }
    public CharacterModel Character { get; }
    public Creature Creature { get; }
}
