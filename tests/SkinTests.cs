/*
 * Checks which Regent skin XCskinTarget treats as active, what it targets, and how
 * XCskinAssetPreloader handles extra paths. The first test restores the shared key to ModKey in
 * finally, so the other tests keep this skin active.
 */
using System;
using System.IO;
using ChaosMod.Example;
using ChaosMod.Mechanics.Visual;
using Godot;
using MegaCrit.Sts2.Core.Models;
using Xunit;

namespace ChaosMod.Tests;

public class SkinTests
{
    private const string ActiveKey = "XCSKIN_ACTIVE_REGENT";

    [Fact]
    public void SelectedSkinDecidesThenTheActiveKeyThenThisSkinClaimsIt()
    {
        try
        {
            // Another skin holding the active key makes this one inactive while nothing is
            // selected.
            AppDomain.CurrentDomain.SetData(ActiveKey, "another_regent_skin");
            Assert.False(XCskinTarget.IsActiveSkin());
            // A selection naming this mod wins over the key, even in upper case.
            Environment.SetEnvironmentVariable("XCSKIN_SELECTED_REGENT", XCskinProfile.ModKey.ToUpperInvariant());
            Assert.True(XCskinTarget.IsActiveSkin());

            Environment.SetEnvironmentVariable("XCSKIN_SELECTED_REGENT", null);
            AppDomain.CurrentDomain.SetData(ActiveKey, null);
            // With neither set, this skin claims the key for itself.
            Assert.True(XCskinTarget.IsActiveSkin());
            Assert.Equal(XCskinProfile.ModKey, AppDomain.CurrentDomain.GetData(ActiveKey));
        }
        finally
        {
            Environment.SetEnvironmentVariable("XCSKIN_SELECTED_REGENT", null);
            AppDomain.CurrentDomain.SetData(ActiveKey, XCskinProfile.ModKey);
        }
    }

    [Fact]
    public void TargetsRegentsAndTheLocalPlayersCards()
    {
        // Ally is not local but is a Regent, so it is a target; for cards, ownership by Me
        // decides.
        Assert.True(XCskinTarget.IsTarget(Host.Ally));
        Assert.False(XCskinTarget.IsTarget(new object()));
        Assert.True(XCskinTarget.IsMineTargetCard(new CardModel { Owner = Host.Me }));
        Assert.False(XCskinTarget.IsMineTargetCard(new CardModel { Owner = Host.Ally }));
    }

    [Fact]
    public void PreloaderSkipsBlankAndRepeatedPathsAndLoadsPastAFailure()
    {
        string file = Path.Combine(AppContext.BaseDirectory, "preload_test.ogg");
        File.WriteAllText(file, "");
        // The paths are a blank one, a missing file, the same missing path in other letter case,
        // and a real file. One failure line is expected, so the case-changed copy counts as a
        // repeat.
        XCskinAssetPreloader.RegisterExtras(new[] { " ", "res://missing_preload.ogg", "RES://Missing_Preload.ogg", "res://preload_test.ogg" });

        string printed = Game.Printed(XCskinAssetPreloader.PreloadAll);
        File.Delete(file);

        Assert.Single(printed.Split('\n'), line => line.Contains("Preload failed"));
        Assert.Contains("Preload failed: res://missing_preload.ogg", printed);
        // Deleted after the preload, the file still comes from the cache.
        Assert.Equal("res://preload_test.ogg", ResourceLoader.Load<AudioStream>("res://preload_test.ogg", null, ResourceLoader.CacheMode.Reuse).ResourcePath);
    }
}
