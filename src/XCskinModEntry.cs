using ChaosMod.Mechanics.Visual;
using ChaosMod.Mechanics.Voice;
using HarmonyLib;
using MegaCrit.Sts2.Core.Modding;

namespace ChaosMod.Mechanics;

/// <summary>
/// The entry that the host calls on load: applies this assembly's patches and prewarms the voice
/// lines.
/// </summary>
[ModInitializer(nameof(Initialize))]
public static class XCskinModEntry
{
    public static void Initialize()
    {
        new Harmony(XCskinProfile.ModKey).PatchAll(typeof(XCskinModEntry).Assembly);
        XCskinVoicePlayer.Prewarm(XCskinProfile.VoicePrewarmCandidates);
    }
}
