/*
 * Checks that loading the mod patches six game hooks under its Harmony id and prewarms its voice
 * lines. It then fires events through the host and reads the printed play lines to see which voice
 * line each event plays.
 */
using System;
using System.IO;
using System.Linq;
using ChaosMod.Mechanics.Visual;
using ChaosMod.Mechanics.Voice;
using Godot;
using HarmonyLib;
using Xunit;

namespace ChaosMod.Tests;

public class VoiceHookTests
{
    [Fact]
    public void StartAppliesThePatchesAndPrewarmsTheVoiceLines()
    {
        var patched = Harmony.GetAllPatchedMethods()
            .Where(method => Harmony.GetPatchInfo(method)!.Owners.Contains(XCskinProfile.ModKey))
            .Select(method => method.Name);
        string[] hooks = { "AfterCombatVictory", "AfterDamageReceived", "AfterDeath", "AfterRoomEntered", "BeforeCombatStart", "OnSubmenuOpened" };
        // Order sorts by name, so the expected hooks are listed alphabetically.
        Assert.Equal(hooks, patched.Order());
        Assert.All(XCskinProfile.VoicePrewarmCandidates, path => Assert.True(ResourceLoader.Exists(path)));

        // Only the prewarm loaded this line, so it still plays with its file gone.
        string file = ProjectSettings.GlobalizePath(XCskinProfile.VoiceSelect);
        // With the file moved away, the play can only come from what the prewarm cached.
        File.Move(file, file + ".away");
        try
        {
            Assert.Contains("play " + XCskinProfile.VoiceSelect, Game.Printed(() => XCskinVoicePlayer.Play(XCskinProfile.VoiceSelect)));
        }
        finally
        {
            File.Move(file + ".away", file);
        }
    }

    [Theory]
    [InlineData("combat", XCskinProfile.VoiceBasePath + "vo_regent_start_01.ogg")]
    [InlineData("victory", XCskinProfile.VoiceBasePath + "vo_regent_victory_01.ogg")]
    [InlineData("hit:me:6:0", XCskinProfile.VoiceHit)]
    [InlineData("hit:me:0:4", XCskinProfile.VoiceHit)]
    [InlineData("death:me", XCskinProfile.VoiceDefeat)]
    [InlineData("room:RestSite", XCskinProfile.VoiceRest)]
    public void LocalRegentHearsTheLineOfEachEvent(string name, string line)
    {
        // The trailing space ends the path, so a longer path with the same start does not match.
        Assert.Contains("play " + line + " ", Game.Fire(name));
    }

    /// <summary>
    /// A hit with no unblocked or overkill damage plays nothing, and so do hits on others, a
    /// prevented death and a shop.
    /// </summary>
    [Theory]
    [InlineData("hit:me:0:0")]
    [InlineData("hit:monster:6:0")]
    [InlineData("hit:ally:6:0")]
    [InlineData("death:me:prevented")]
    [InlineData("room:Shop")]
    public void OtherEventsPlayNoLine(string name)
    {
        Assert.DoesNotContain("play ", Game.Fire(name));
    }

    [Fact]
    public void AnotherSelectedSkinPlaysNoLine()
    {
        // Selecting another skin makes this one inactive, so none of these events plays a line.
        Environment.SetEnvironmentVariable("XCSKIN_SELECTED_REGENT", "another_regent_skin");
        try
        {
            Assert.DoesNotContain("play ", Game.Fire("combat", "hit:me:6:0", "victory", "room:RestSite"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("XCSKIN_SELECTED_REGENT", null);
        }
    }
}
