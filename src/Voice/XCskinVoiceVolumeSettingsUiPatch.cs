using System;
using MegaCrit.Sts2.Core.Helpers;
using MegaCrit.Sts2.Core.Logging;
using MegaCrit.Sts2.Core.Nodes.Screens.Settings;

namespace ChaosMod.Mechanics.Voice;

/// <summary>
/// Adds a labelled slider for each voice setting to the settings screen: the value applies while
/// the slider is dragged and is saved when the drag ends.
/// </summary>
public static class XCskinVoiceVolumeSettingsUiPatch
{
    private const string ContainerName = "XCskinVoiceSettings";

    /// <summary>
    /// Adds the controls once; a screen that already holds them is left as it is. The source names
    /// the hook that called.
    /// </summary>
    public static void TryInject(NSettingsScreen screen, string source)
    {
        if (screen.GetNodeOrNull(ContainerName) != null)
        {
            return;
        }

        var container = new Godot.VBoxContainer { Name = ContainerName };
        AddSlider(container, "Voice volume", 0, 1, 0.01, XCskinVoicePlayer.VoiceVolume, XCskinVoicePlayer.SetVoiceVolume);
        AddSlider(container, "Battle-ready scale", XCskinVoicePlayer.MinBattleReadyScale, XCskinVoicePlayer.MaxBattleReadyScale, 0.01, XCskinVoicePlayer.BattleReadyScale, XCskinVoicePlayer.SetBattleReadyScale);
        AddSlider(container, "Battle-ready offset X", -XCskinVoicePlayer.MaxBattleReadyOffset, XCskinVoicePlayer.MaxBattleReadyOffset, 1, XCskinVoicePlayer.BattleReadyOffsetX, XCskinVoicePlayer.SetBattleReadyOffsetX);
        AddSlider(container, "Battle-ready offset Y", -XCskinVoicePlayer.MaxBattleReadyOffset, XCskinVoicePlayer.MaxBattleReadyOffset, 1, XCskinVoicePlayer.BattleReadyOffsetY, XCskinVoicePlayer.SetBattleReadyOffsetY);
        screen.AddChildSafely(container);
        Log.Info("[XCskin_skin00] Voice settings controls injected by " + source);
    }

    private static void AddSlider(Godot.Node container, string text, double min, double max, double step, float value, Action<float, bool> setter)
    {
        var slider = new Godot.HSlider { MinValue = min, MaxValue = max, Step = step, Value = value };
        // Applied while dragging; the file is written once, when the drag ends.
        slider.ValueChanged += changed => setter((float)changed, false);
        slider.DragEnded += _ => setter((float)slider.Value, true);
        container.AddChild(new Godot.Label { Text = text });
        container.AddChild(slider);
    }
}
