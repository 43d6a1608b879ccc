// Stand-in for the host game: only the members that the mod and its host call.
using MegaCrit.Sts2.Core.Models;

namespace MegaCrit.Sts2.Core.Models.Characters;

public class Regent : CharacterModel
{
}
