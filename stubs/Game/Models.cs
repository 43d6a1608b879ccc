// Stand-in for the host game: only the members that the mod and its host call.
using MegaCrit.Sts2.Core.Entities.Players;

namespace MegaCrit.Sts2.Core.Models;

public abstract class CharacterModel
{
}

public class CardModel
{
    public Player? Owner { get; set; }
}
