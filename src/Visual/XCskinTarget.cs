/*
 * Decides whether this skin applies. The skin must be active for the process, and the character,
 * the player's character or the card owner's character must be an instance of the profile's
 * character type. IsActiveSkin runs on every check and can claim the active slot as a side effect.
 */
using System;
using MegaCrit.Sts2.Core.Context;
using MegaCrit.Sts2.Core.Entities.Players;
using MegaCrit.Sts2.Core.Models;

namespace ChaosMod.Mechanics.Visual;

public static class XCskinTarget
{
    private static readonly string SelectedSkinEnvVar = "XCSKIN_SELECTED_" + XCskinProfile.CharacterType.Name.ToUpperInvariant();
    private static readonly string ActiveSkinAppDomainKey = "XCSKIN_ACTIVE_" + XCskinProfile.CharacterType.Name.ToUpperInvariant();

    public static bool IsActiveSkin()
    {
        // The environment variable takes priority. If it is set to anything other than ModKey, the
        // skin is off even when the AppDomain slot names it.
        string? selected = System.Environment.GetEnvironmentVariable(SelectedSkinEnvVar);
        if (!string.IsNullOrWhiteSpace(selected))
        {
            return string.Equals(selected, XCskinProfile.ModKey, StringComparison.OrdinalIgnoreCase);
        }

        string? active = System.AppDomain.CurrentDomain.GetData(ActiveSkinAppDomainKey) as string;
        if (!string.IsNullOrWhiteSpace(active))
        {
            return string.Equals(active, XCskinProfile.ModKey, StringComparison.OrdinalIgnoreCase);
        }

        // Default: nothing selected yet, so claim the active skin.
        System.AppDomain.CurrentDomain.SetData(ActiveSkinAppDomainKey, XCskinProfile.ModKey);
        return true;
    }

    public static bool IsTarget(object? character)
    {
        return IsActiveSkin() && character != null && XCskinProfile.CharacterType.IsInstanceOfType(character);
    }

    public static bool IsTarget(Player? player)
    {
        return IsTarget(player?.Character);
    }

    public static bool IsMineTargetCard(CardModel? card)
    {
        // Cards not owned by the local player are rejected before the owner's character is
        // checked.
        if (!IsActiveSkin() || card is null || !LocalContext.IsMine(card))
        {
            return false;
        }

        return IsTarget(card.Owner?.Character);
    }
}
