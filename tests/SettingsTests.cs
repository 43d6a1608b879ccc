/*
 * Drives the voice settings through the host's settings event. It checks the live values on
 * XCskinVoicePlayer and the JSON file in the user data folder. Sliders apply while moved and save
 * only when a drag ends, and out-of-range values in the file read back clamped.
 */
using System.IO;
using System.Linq;
using System.Runtime.Loader;
using System.Text.Json;
using ChaosMod.Example;
using ChaosMod.Mechanics.Voice;
using Godot;
using Xunit;

namespace ChaosMod.Tests;

public class SettingsTests
{
    private static readonly string SettingsFile = Path.Combine(OS.GetUserDataDir(), "chaosmod", "xcskin_settings.json");

    private static float Saved(string name)
    {
        return JsonDocument.Parse(File.ReadAllText(SettingsFile)).RootElement.GetProperty(name).GetSingle();
    }

    [Fact]
    public void SubmenuGetsOneSetOfControlsThatApplyWhileDraggedAndSaveWhenReleased()
    {
        // The first event adds the controls. The second finds them in place and drags the four
        // sliders to 0.5, 1.5, 10 and -20.
        Game.Fire("settings", "settings:0.5:1.5:10:-20");
        var sliders = Host.Settings.GetChildren().SelectMany(child => child.GetChildren()).OfType<HSlider>().ToList();
        Assert.Equal(4, sliders.Count);
        Assert.Equal(0.5f, XCskinVoicePlayer.VoiceVolume);
        Assert.Equal(0.5f, Saved("Volume"));
        Assert.Equal(-20f, Saved("BattleReadyOffsetY"));

        // Setting Value raises ValueChanged but no DragEnded, so the live volume changes while the
        // file keeps 0.5.
        sliders[0].Value = 0.3;
        Assert.Equal(0.3f, XCskinVoicePlayer.VoiceVolume);
        Assert.Equal(0.5f, Saved("Volume"));
    }

    [Fact]
    public void ValuesOutOfRangeReadBackClamped()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile)!);
        File.WriteAllText(SettingsFile, "{\"Volume\":5,\"BattleReadyScale\":0.1,\"BattleReadyOffsetX\":900,\"BattleReadyOffsetY\":-900}");

        // The file is read once per process: a second copy of the mod reads it and shares the values.
        var copy = new AssemblyLoadContext("second copy").LoadFromAssemblyPath(typeof(XCskinVoicePlayer).Assembly.Location);
        copy.GetType(typeof(XCskinVoicePlayer).FullName!)!.GetProperty(nameof(XCskinVoicePlayer.VoiceVolume))!.GetValue(null);

        // 5 reads as 1, 0.1 as 0.5, 900 as 400 and -900 as -400, the limits of each setting.
        Assert.Equal(1f, XCskinVoicePlayer.VoiceVolume);
        Assert.Equal(0.5f, XCskinVoicePlayer.BattleReadyScale);
        Assert.Equal(400f, XCskinVoicePlayer.BattleReadyOffsetX);
        Assert.Equal(-400f, XCskinVoicePlayer.BattleReadyOffsetY);
    }
}
