/*
 * xUnit tests of XCskinVoicePlayer, checked through the AudioStreamPlayer it shares via AppDomain
 * data, with Game.Printed capturing output and Game.Fire raising game events. The tests cover
 * replacing a playing line, volume and bus, where the player sits in the scene, fading only this
 * skin's line, and retrying a missing file.
 */
using System;
using System.IO;
using ChaosMod.Example;
using ChaosMod.Mechanics.Visual;
using ChaosMod.Mechanics.Voice;
using Godot;
using MegaCrit.Sts2.Core.Nodes.Rooms;
using Xunit;

namespace ChaosMod.Tests;

public class VoicePlayerTests
{
    /// <summary>
    /// The null-forgiving cast throws if no player has been stored under this key yet.
    /// </summary>
    private static AudioStreamPlayer Shared => (AudioStreamPlayer)AppDomain.CurrentDomain.GetData("CHAOSMOD_XCSKIN_VOICE_PLAYER")!;

    [Fact]
    public void SeededLineCutsTheOldOneAtEventTimesFourTimesSettingOnTheSfxBus()
    {
        XCskinVoicePlayer.SetVoiceVolume(0.5f, false);
        string printed = Game.Printed(() =>
        {
            XCskinVoicePlayer.Play(XCskinProfile.VoiceHit);
            XCskinVoicePlayer.PlayRandom(XCskinProfile.VoiceAttackCandidates, 7, 0.25f);
        });

        Assert.Contains("stop " + XCskinProfile.VoiceHit, printed);
        // Seed 7 is expected to pick the second candidate.
        Assert.Equal(XCskinProfile.VoiceAttackCandidates[1], Shared.Stream!.ResourcePath);
        Assert.True(Shared.Playing);
        Assert.Equal(0.5f, Shared.VolumeLinear);
        Assert.Equal("SFX", Shared.Bus.ToString());
    }

    [Fact]
    public void PlayerHangsUnderTheCombatUiInCombatAndUnderTheGameOtherwise()
    {
        Game.Fire("combat");
        Assert.Same(NCombatRoom.Instance!.Ui, Shared.GetParent());
        Game.Fire("victory");
        XCskinVoicePlayer.Play(XCskinProfile.VoiceRest);
        Assert.Same(Host.Game, Shared.GetParent());
    }

    [Fact]
    public void FadeOutStopsOnlyThisSkinsLine()
    {
        XCskinVoicePlayer.Play(XCskinProfile.VoiceHit);
        // Marking another skin as the owner makes the fade leave the current line playing.
        AppDomain.CurrentDomain.SetData("CHAOSMOD_XCSKIN_VOICE_OWNER", "another_regent_skin");
        XCskinVoicePlayer.FadeOutForCharacterSwitch(0f);
        Assert.True(Shared.Playing);

        XCskinVoicePlayer.Play(XCskinProfile.VoiceHit);
        XCskinVoicePlayer.FadeOutForCharacterSwitch(0f);
        Assert.False(Shared.Playing);

        XCskinVoicePlayer.Play(XCskinProfile.VoiceHit);
        // With the default fade, the test still expects the volume at -80 dB and playback stopped
        // straight after the call.
        XCskinVoicePlayer.FadeOutForCharacterSwitch();
        Assert.Equal(-80f, Shared.VolumeDb, 3);
        Assert.False(Shared.Playing);
    }

    [Fact]
    public void MissingFileIsLoggedOnceAMinuteAndTriedAgain()
    {
        const string Path = "res://ArtWorks/vo_not_yet_there.ogg";
        string printed = Game.Printed(() =>
        {
            XCskinVoicePlayer.Play(Path);
            XCskinVoicePlayer.Play(Path);
        });
        // Two failed plays in a row should log the missing path only once.
        Assert.Single(printed.Split('\n'), line => line.Contains("Missing voice asset: " + Path));

        string file = ProjectSettings.GlobalizePath(Path);
        // An empty file makes the asset exist, so the next Play is expected to play it. The
        // finally block deletes it again so the path stays missing on later runs.
        File.WriteAllText(file, "");
        try
        {
            Assert.Contains("play " + Path, Game.Printed(() => XCskinVoicePlayer.Play(Path)));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
