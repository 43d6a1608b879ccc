// Stand-in for the host game: only the members that the mod and its host call.
using System.Runtime.CompilerServices;
using MegaCrit.Sts2.Core.Entities.Creatures;
using MegaCrit.Sts2.Core.GameActions.Multiplayer;
using MegaCrit.Sts2.Core.Models;
using MegaCrit.Sts2.Core.Rooms;
using MegaCrit.Sts2.Core.Runs;
using MegaCrit.Sts2.Core.ValueProps;

namespace MegaCrit.Sts2.Core.Hooks;

/// <summary>
/// The points where the game tells models what happened. Mods patch them, so they are never
/// inlined.
/// </summary>
public static class Hook
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void BeforeCombatStart(IRunState runState, object? combatState)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AfterCombatVictory(IRunState runState, object? combatState, CombatRoom room)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AfterDamageReceived(PlayerChoiceContext choiceContext, IRunState runState, object? combatState, Creature target, DamageResult result, ValueProp props, Creature? dealer, CardModel? cardSource)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AfterDeath(IRunState runState, object? combatState, Creature creature, bool wasRemovalPrevented, float deathAnimLength)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AfterRoomEntered(IRunState runState, AbstractRoom room)
    {
    }
}
