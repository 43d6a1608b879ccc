// Stand-in for the host game: only the members that the mod and its host call.
namespace MegaCrit.Sts2.Core.GameActions.Multiplayer;

public class PlayerChoiceContext
{
}
