/*
 * Plays voice clips: Harmony postfixes on game hooks for combat start, victory, damage taken,
 * death and entering a rest site check that the local player is the skin's target, then call
 * XCskinVoicePlayer. That class keeps one AudioStreamPlayer, moves it under the current combat UI
 * or game node, caches loaded streams and scales volume by a user setting. Voice volume and the
 * battle-ready scale and offsets load once from a JSON file, are published in AppDomain slots, and
 * are saved back when a setter persists; the same slots share the player, fade tween and voice
 * owner with any code using those keys.
 */
using System;
using System.Linq;
using ChaosMod.Mechanics.Visual;
using HarmonyLib;
using MegaCrit.Sts2.Core.Context;
using MegaCrit.Sts2.Core.Entities.Creatures;
using MegaCrit.Sts2.Core.GameActions.Multiplayer;
using MegaCrit.Sts2.Core.Helpers;
using MegaCrit.Sts2.Core.Hooks;
using MegaCrit.Sts2.Core.Logging;
using MegaCrit.Sts2.Core.Models;
using MegaCrit.Sts2.Core.Nodes;
using MegaCrit.Sts2.Core.Nodes.Rooms;
using MegaCrit.Sts2.Core.Nodes.Screens.Settings;
using MegaCrit.Sts2.Core.Rooms;
using MegaCrit.Sts2.Core.Runs;
using MegaCrit.Sts2.Core.ValueProps;

namespace ChaosMod.Mechanics.Voice;

/// <summary>
/// Runs after the settings screen opens a submenu and passes the screen, plus the patched method's
/// name, to TryInject.
/// </summary>
[HarmonyPatch(typeof(NSettingsScreen), nameof(NSettingsScreen.OnSubmenuOpened))]
public static class XCskinVoiceVolumeSettingsUiOpenPatch
{
    [HarmonyPostfix]
    public static void Postfix(NSettingsScreen __instance)
    {
        XCskinVoiceVolumeSettingsUiPatch.TryInject(__instance, "OnSubmenuOpened");
    }
}

[HarmonyPatch]
public static class XCskinCombatVoicePatch
{
    [HarmonyPatch(typeof(Hook), nameof(Hook.BeforeCombatStart))]
    [HarmonyPostfix]
    public static void AfterBeforeCombatStart(IRunState runState, object combatState)
    {
        // GetMe resolves the local player from the run state, so only the local player's character
        // decides whether a clip plays.
        if (!XCskinTarget.IsTarget(LocalContext.GetMe(runState)))
        {
            return;
        }

        XCskinVoicePlayer.PlayRandom(
            XCskinProfile.VoiceCombatStartCandidates);
    }

    [HarmonyPatch(typeof(Hook), nameof(Hook.AfterCombatVictory))]
    [HarmonyPostfix]
    public static void AfterCombatVictory(IRunState runState, object combatState, CombatRoom room)
    {
        if (!XCskinTarget.IsTarget(LocalContext.GetMe(runState)))
        {
            return;
        }

        XCskinVoicePlayer.PlayRandom(
            XCskinProfile.VoiceVictoryCandidates);
    }

}

[HarmonyPatch(typeof(Hook), nameof(Hook.AfterDamageReceived))]
public static class XCskinDamageVoicePatch
{
    [HarmonyPostfix]
    public static void Postfix(
        PlayerChoiceContext choiceContext,
        IRunState runState,
        object combatState,
        Creature target,
        DamageResult result,
        ValueProp props,
        Creature? dealer,
        CardModel? cardSource)
    {
        if (target == null || !target.IsPlayer)
        {
            return;
        }

        if (!LocalContext.IsMe(target))
        {
            return;
        }

        if (!XCskinTarget.IsTarget(target.Player))
        {
            return;
        }

        // A hit with neither unblocked nor overkill damage above 0 stays silent, so
        // UnblockedDamage 0 with OverkillDamage 0 plays nothing.
        if (result.UnblockedDamage <= 0 && result.OverkillDamage <= 0)
        {
            return;
        }

        XCskinVoicePlayer.Play(XCskinProfile.VoiceHit);
    }
}

[HarmonyPatch(typeof(Hook), nameof(Hook.AfterDeath))]
public static class XCskinDeathVoicePatch
{
    [HarmonyPostfix]
    public static void Postfix(
        IRunState runState,
        object combatState,
        Creature creature,
        bool wasRemovalPrevented,
        float deathAnimLength)
    {
        if (creature == null || !creature.IsPlayer)
        {
            return;
        }

        if (!LocalContext.IsMe(creature))
        {
            return;
        }

        if (!XCskinTarget.IsTarget(creature.Player))
        {
            return;
        }

        // A death whose removal was prevented plays no defeat clip.
        if (wasRemovalPrevented)
        {
            return;
        }

        XCskinVoicePlayer.Play(XCskinProfile.VoiceDefeat);
    }
}

[HarmonyPatch(typeof(Hook), nameof(Hook.AfterRoomEntered))]
public static class XCskinRoomVoicePatch
{
    [HarmonyPostfix]
    public static void Postfix(IRunState runState, AbstractRoom room)
    {
        if (room == null)
        {
            return;
        }

        // The room type is checked before the skin lookup, so entering any room other than a rest
        // site never reaches IsActiveSkin and cannot claim the active slot.
        if (room.RoomType != RoomType.RestSite)
        {
            return;
        }

        if (!XCskinTarget.IsTarget(LocalContext.GetMe(runState)))
        {
            return;
        }

        XCskinVoicePlayer.Play(XCskinProfile.VoiceRest, 1f);
    }
}

public static class XCskinVoicePlayer
{
    /// <summary>
    /// Picks a parent by fallback: the combat room's Ui, then the combat room, then NGame, then the
    /// scene tree root; if none exists it returns null and nothing plays. It then reuses the player
    /// in the shared slot if that player is still valid, or creates one. It reparents the player
    /// whenever it sits under another node or the remembered parent is stale, so the voice follows
    /// scene changes.
    /// </summary>
    private static Godot.AudioStreamPlayer? EnsurePlayer()
    {
        var combatRoom = NCombatRoom.Instance;
        Godot.Node? targetParent = null;
        if (combatRoom != null)
        {
            targetParent = combatRoom.Ui;
        }

        if (targetParent == null && combatRoom != null)
        {
            targetParent = combatRoom;
        }

        if (targetParent == null)
        {
            targetParent = NGame.Instance;
        }

        if (targetParent == null)
        {
            targetParent = Godot.Engine.GetMainLoop() is Godot.SceneTree tree ? tree.Root : null;
        }

        if (targetParent == null)
        {
            return null;
        }

        // A valid player published under the shared key takes over from this class's own player,
        // which is freed, so all code sharing the key drives one player.
        if (System.AppDomain.CurrentDomain.GetData(SharedVoicePlayerKey) is Godot.AudioStreamPlayer shared &&
            Godot.GodotObject.IsInstanceValid(shared))
        {
            if (_player != null && _player != shared)
            {
                _player.QueueFreeSafely();
            }

            _player = shared;
        }

        if (_player == null || !Godot.GodotObject.IsInstanceValid(_player))
        {
            _player = new Godot.AudioStreamPlayer();
            System.AppDomain.CurrentDomain.SetData(SharedVoicePlayerKey, _player);
        }

        var parent = _player.GetParent();
        if (parent == null || parent != targetParent ||
            _attachedTo == null || !Godot.GodotObject.IsInstanceValid(_attachedTo) ||
            _attachedTo != targetParent)
        {
            // 跨父迁移: 先从当前父节点移除, 再挂到目标节点.
            if (parent != null)
            {
                // Removal errors are swallowed so the player is still attached to the new parent.
                try { parent.RemoveChild(_player); } catch { }
            }

            targetParent.AddChildSafely(_player);
            _attachedTo = targetParent;
        }

        return _player;
    }

    /// <summary>
    /// Kills any fade stored in the shared slot and clears the slot. Without this, a running fade
    /// would keep lowering volume_db on the next clip, and its callback could later stop that clip.
    /// </summary>
    private static void CancelSharedFadeTween()
    {
        if (System.AppDomain.CurrentDomain.GetData(SharedVoiceFadeTweenKey) is Godot.Tween currentTween &&
            Godot.GodotObject.IsInstanceValid(currentTween))
        {
            try
            {
                currentTween.Kill();
            }
            catch
            {
                // ignore
            }
        }

        System.AppDomain.CurrentDomain.SetData(SharedVoiceFadeTweenKey, null);
    }

    /// <summary>
    /// Only successful loads are cached. A missing path is checked again on every call, and its
    /// warning is throttled by LogMissingVoiceAsset.
    /// </summary>
    private static Godot.AudioStream? GetStream(string resPath)
    {
        if (_cache.TryGetValue(resPath, out var cached))
        {
            return cached;
        }

        try
        {
            if (!Godot.ResourceLoader.Exists(resPath))
            {
                LogMissingVoiceAsset(resPath, null);
                return null;
            }

            var loaded = Godot.ResourceLoader.Load<Godot.AudioStream>(
                resPath,
                null,
                Godot.ResourceLoader.CacheMode.Reuse);

            if (loaded == null)
            {
                LogMissingVoiceAsset(resPath, null);
                return null;
            }

            _cache[resPath] = loaded;
            return loaded;
        }
        catch (Exception ex)
        {
            LogMissingVoiceAsset(resPath, ex.Message);
            return null;
        }
    }

    private static void LogMissingVoiceAsset(string resPath, string? error)
    {
        // Warnings are throttled per path. After a warning at tick 1,000, the next one for the
        // same path can appear only from tick 61,000, 60 seconds later.
        long now = System.Environment.TickCount64;
        if (_missingVoiceNextLogAt.TryGetValue(resPath, out long nextAllowed) && now < nextAllowed)
        {
            return;
        }

        _missingVoiceNextLogAt[resPath] = now + MissingVoiceLogIntervalMs;
        if (string.IsNullOrWhiteSpace(error))
        {
            Log.Warn("[XCskin_skin00] Missing voice asset: " + resPath);
            return;
        }

        Log.Warn("[XCskin_skin00] Voice asset load failed: " + resPath + " err=" + error);
    }

    /// <summary>
    /// Each setter loads saved settings first, so a later save does not write defaults over the
    /// other stored values. It then clamps the value, publishes it to its shared slot and
    /// optionally writes the file. Volume stays in 0..1, so 1.5 becomes 1.
    /// </summary>
    public static void SetVoiceVolume(float value, bool persist)
    {
        EnsureSettingsLoaded();
        _voiceVolume = Godot.Mathf.Clamp(value, 0f, 1f);
        SetSharedFloat(SharedVoiceVolumeKey, _voiceVolume);
        if (persist)
        {
            TrySaveSettings();
        }
    }

    public static void SetBattleReadyScale(float value, bool persist)
    {
        EnsureSettingsLoaded();
        // Scale stays within 0.5..2, so 3 is stored as 2.
        _battleReadyScale = Godot.Mathf.Clamp(value, MinBattleReadyScale, MaxBattleReadyScale);
        SetSharedFloat(SharedBattleReadyScaleKey, _battleReadyScale);
        if (persist)
        {
            TrySaveSettings();
        }
    }

    public static void SetBattleReadyOffsetX(float value, bool persist)
    {
        EnsureSettingsLoaded();
        // Offsets stay within -400..400 pixels, so -500 becomes -400.
        _battleReadyOffsetX = Godot.Mathf.Clamp(value, -MaxBattleReadyOffset, MaxBattleReadyOffset);
        SetSharedFloat(SharedBattleReadyOffsetXKey, _battleReadyOffsetX);
        if (persist)
        {
            TrySaveSettings();
        }
    }

    public static void SetBattleReadyOffsetY(float value, bool persist)
    {
        EnsureSettingsLoaded();
        _battleReadyOffsetY = Godot.Mathf.Clamp(value, -MaxBattleReadyOffset, MaxBattleReadyOffset);
        SetSharedFloat(SharedBattleReadyOffsetYKey, _battleReadyOffsetY);
        if (persist)
        {
            TrySaveSettings();
        }
    }

    /// <summary>
    /// The slot holds an untyped object, so float, double and int are all accepted. Anything else,
    /// including null, yields the caller's fallback, normally the local field.
    /// </summary>
    private static float GetSharedFloat(string key, float fallback)
    {
        object? value = System.AppDomain.CurrentDomain.GetData(key);
        if (value is float f)
        {
            return f;
        }

        if (value is double d)
        {
            return (float)d;
        }

        if (value is int i)
        {
            return i;
        }

        return fallback;
    }

    private static void SetSharedFloat(string key, float value)
    {
        try
        {
            // SetData failures are ignored; the local field still holds the value as the fallback.
            System.AppDomain.CurrentDomain.SetData(key, value);
        }
        catch
        {
            // ignore
        }
    }

    private static void EnsureSettingsLoaded()
    {
        // Exchange lets only the first caller load; every later call returns at once.
        if (System.Threading.Interlocked.Exchange(ref _settingsLoaded, 1) != 0)
        {
            return;
        }

        try
        {
            string path = GetSettingsPath();
            // With no file, volume falls back to 0.8, the other fields keep their initial values,
            // and nothing is published. Values already in the shared slots therefore stay in
            // effect.
            if (!System.IO.File.Exists(path))
            {
                _voiceVolume = 0.8f;
                return;
            }

            string json = System.IO.File.ReadAllText(path);
            var settings = System.Text.Json.JsonSerializer.Deserialize<XCskinVoiceSettings>(json);
            // A JSON null leaves the fields unchanged, but they are still published below.
            if (settings != null)
            {
                _voiceVolume = Godot.Mathf.Clamp(settings.Volume, 0f, 1f);
                _battleReadyScale = Godot.Mathf.Clamp(settings.BattleReadyScale, MinBattleReadyScale, MaxBattleReadyScale);
                _battleReadyOffsetX = Godot.Mathf.Clamp(settings.BattleReadyOffsetX, -MaxBattleReadyOffset, MaxBattleReadyOffset);
                _battleReadyOffsetY = Godot.Mathf.Clamp(settings.BattleReadyOffsetY, -MaxBattleReadyOffset, MaxBattleReadyOffset);
            }

            SetSharedFloat(SharedVoiceVolumeKey, _voiceVolume);
            SetSharedFloat(SharedBattleReadyScaleKey, _battleReadyScale);
            SetSharedFloat(SharedBattleReadyOffsetXKey, _battleReadyOffsetX);
            SetSharedFloat(SharedBattleReadyOffsetYKey, _battleReadyOffsetY);
        }
        catch (Exception ex)
        {
            // Any read or parse error resets all four values to their defaults and publishes them.
            Log.Warn("[XCskin_skin00] Voice settings load failed: " + ex.Message);
            _voiceVolume = 0.8f;
            _battleReadyScale = 1f;
            _battleReadyOffsetX = 0f;
            _battleReadyOffsetY = 0f;
            SetSharedFloat(SharedVoiceVolumeKey, _voiceVolume);
            SetSharedFloat(SharedBattleReadyScaleKey, _battleReadyScale);
            SetSharedFloat(SharedBattleReadyOffsetXKey, _battleReadyOffsetX);
            SetSharedFloat(SharedBattleReadyOffsetYKey, _battleReadyOffsetY);
        }
    }

    private static void TrySaveSettings()
    {
        try
        {
            string path = GetSettingsPath();
            string? directory = System.IO.Path.GetDirectoryName(path);
            if (!string.IsNullOrWhiteSpace(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }

            // Values are read from the shared slots first, so a change made through the same keys
            // by other code is saved as well.
            var data = new XCskinVoiceSettings
            {
                Volume = GetSharedFloat(SharedVoiceVolumeKey, _voiceVolume),
                BattleReadyScale = GetSharedFloat(SharedBattleReadyScaleKey, _battleReadyScale),
                BattleReadyOffsetX = GetSharedFloat(SharedBattleReadyOffsetXKey, _battleReadyOffsetX),
                BattleReadyOffsetY = GetSharedFloat(SharedBattleReadyOffsetYKey, _battleReadyOffsetY)
            };
            string json = System.Text.Json.JsonSerializer.Serialize(data);
            System.IO.File.WriteAllText(path, json);
        }
        catch (Exception ex)
        {
            Log.Warn("[XCskin_skin00] Voice settings save failed: " + ex.Message);
        }
    }

    private static string GetSettingsPath()
    {
        string root = "";
        try
        {
            root = Godot.OS.GetUserDataDir();
        }
        catch
        {
            // ignore
        }

        if (string.IsNullOrWhiteSpace(root))
        {
            try
            {
                root = Godot.ProjectSettings.GlobalizePath("user://");
            }
            catch
            {
                // ignore
            }
        }

        if (string.IsNullOrWhiteSpace(root))
        {
            try
            {
                root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }
            catch
            {
                // ignore
            }
        }

        if (!string.IsNullOrWhiteSpace(root) &&
            root.Contains(".app/Contents/", StringComparison.OrdinalIgnoreCase))
        {
            try
            {
                string fallback = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (!string.IsNullOrWhiteSpace(fallback))
                {
                    root = fallback;
                }
            }
            catch
            {
                // ignore
            }
        }

        if (string.IsNullOrWhiteSpace(root))
        {
            root = AppContext.BaseDirectory;
        }

        return System.IO.Path.Combine(root, SharedSettingsDirName, SharedSettingsFileName);
    }

    private const string SharedSettingsDirName = "chaosmod";
    private const string SharedSettingsFileName = "xcskin_settings.json";
    private const string SharedDomainKeyPrefix = "CHAOSMOD_XCSKIN_";

    private static readonly string SharedVoiceVolumeKey = SharedDomainKeyPrefix + "VOICE_VOLUME";
    private static readonly string SharedBattleReadyScaleKey = SharedDomainKeyPrefix + "BATTLE_READY_SCALE";
    private static readonly string SharedBattleReadyOffsetXKey = SharedDomainKeyPrefix + "BATTLE_READY_OFFSET_X";
    private static readonly string SharedBattleReadyOffsetYKey = SharedDomainKeyPrefix + "BATTLE_READY_OFFSET_Y";
    private static readonly string SharedVoicePlayerKey = SharedDomainKeyPrefix + "VOICE_PLAYER";
    private static readonly string SharedVoiceFadeTweenKey = SharedDomainKeyPrefix + "VOICE_FADE_TWEEN";
    private static readonly string SharedVoiceOwnerKey = SharedDomainKeyPrefix + "VOICE_OWNER";
    private static readonly Godot.StringName _sfxBus = new Godot.StringName("SFX");

    /// <summary>
    /// Keyed case-insensitively, so paths that differ only in case share one cached stream.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, Godot.AudioStream> _cache
        = new System.Collections.Generic.Dictionary<string, Godot.AudioStream>(System.StringComparer.OrdinalIgnoreCase);
    private static readonly System.Collections.Generic.Dictionary<string, long> _missingVoiceNextLogAt
        = new System.Collections.Generic.Dictionary<string, long>(System.StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Applied on top of both volume factors: an event volume of 1 and a setting of 0.8 give a
    /// linear volume of 3.2.
    /// </summary>
    private const float VolumeMultiplier = 4f;
    private const int MissingVoiceLogIntervalMs = 60000;
    internal const float MinBattleReadyScale = 0.5f;
    internal const float MaxBattleReadyScale = 2f;
    internal const float MaxBattleReadyOffset = 400f;

    /// <summary>
    /// The local fields act as fallbacks when the matching shared slot is empty or holds an
    /// unexpected type.
    /// </summary>
    private static float _voiceVolume = 0.8f;
    /// <summary>战斗内表情的缩放系数. 1.0 = 原始大小; 默认 1.0.</summary>
    private static float _battleReadyScale = 1.0f;
    /// <summary>
    /// The player this class drives.
    /// </summary>
    private static Godot.AudioStreamPlayer? _player;
    /// <summary>
    /// The node the player was last attached to; EnsurePlayer compares it with the chosen parent to
    /// decide when to reparent.
    /// </summary>
    private static Godot.Node? _attachedTo;
    private static int _settingsLoaded;

    /// <summary>战场表情的水平位置微调 (像素). 默认 0.</summary>
    private static float _battleReadyOffsetX;
    /// <summary>战场表情的垂直位置微调 (像素). 默认 0.</summary>
    private static float _battleReadyOffsetY;

    /// <summary>
    /// Shape of the JSON file; the property initializers apply to any value missing from it.
    /// </summary>
    private sealed class XCskinVoiceSettings
    {
        public float Volume { get; set; } = 0.8f;
        public float BattleReadyScale { get; set; } = 1.0f;
        public float BattleReadyOffsetX { get; set; }
        public float BattleReadyOffsetY { get; set; }
    }

    /// <summary>语音总音量（设置菜单滑块），与事件调用的 volume 累积.</summary>
    public static float VoiceVolume
    {
        get
        {
            // Each getter reads the shared slot so that a value set through the same key elsewhere
            // is seen; the local field is used only as the fallback.
            EnsureSettingsLoaded();
            return GetSharedFloat(SharedVoiceVolumeKey, _voiceVolume);
        }
    }

    /// <summary>战斗内表情缩放系数 (设置菜单滑块).</summary>
    public static float BattleReadyScale
    {
        get
        {
            EnsureSettingsLoaded();
            return GetSharedFloat(SharedBattleReadyScaleKey, _battleReadyScale);
        }
    }

    /// <summary>战场表情的水平位置微调 (像素). 正值向右, 负值向左.</summary>
    public static float BattleReadyOffsetX
    {
        get
        {
            EnsureSettingsLoaded();
            return GetSharedFloat(SharedBattleReadyOffsetXKey, _battleReadyOffsetX);
        }
    }

    /// <summary>战场表情的垂直位置微调 (像素). 正值向下, 负值向上.</summary>
    public static float BattleReadyOffsetY
    {
        get
        {
            EnsureSettingsLoaded();
            return GetSharedFloat(SharedBattleReadyOffsetYKey, _battleReadyOffsetY);
        }
    }

    /// <summary>
    /// Loads settings, creates and attaches the player, and loads every stream into the cache so a
    /// later Play need not load the file; an empty list does nothing.
    /// </summary>
    public static void Prewarm(System.Collections.Generic.IReadOnlyList<string> resPaths)
    {
        if (resPaths.Count == 0)
        {
            return;
        }

        EnsureSettingsLoaded();
        EnsurePlayer();

        for (int i = 0; i < resPaths.Count; i++)
        {
            GetStream(resPaths[i]);
        }
    }

    public static void Play(string resPath, float volume = 1f)
    {
        EnsureSettingsLoaded();
        var stream = GetStream(resPath);
        if (stream == null)
        {
            return;
        }

        var player = EnsurePlayer();
        if (player == null)
        {
            return;
        }

        // The stream is fetched first, so a missing asset returns before the player is touched.
        // Then any fade is cancelled, the old clip stopped and volume recomputed, and the owner
        // key is set before playback so a later fade-out recognises this clip.
        CancelSharedFadeTween();

        player.Stop();
        player.Stream = stream;
        // Setting VolumeLinear here also undoes the -80 dB left behind by a finished fade.
        player.VolumeLinear = volume * VolumeMultiplier * GetSharedFloat(SharedVoiceVolumeKey, _voiceVolume);
        player.Bus = _sfxBus;
        System.AppDomain.CurrentDomain.SetData(SharedVoiceOwnerKey, XCskinProfile.ModKey);
        player.Play();
    }

    public static void FadeOutForCharacterSwitch(float durationSeconds = 0.3f)
    {
        // Acts only when the shared owner slot holds this skin's ModKey and the player is playing;
        // a duration of 0.0001 s or less stops playback at once.
        string? currentOwner = System.AppDomain.CurrentDomain.GetData(SharedVoiceOwnerKey) as string;
        if (currentOwner == null ||
            !string.Equals(currentOwner, XCskinProfile.ModKey, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        var player = EnsurePlayer();
        if (player == null || !player.Playing)
        {
            return;
        }

        CancelSharedFadeTween();

        if (durationSeconds <= 0.0001f)
        {
            player.Stop();
            return;
        }

        var tween = player.CreateTween();
        tween.SetEase(Godot.Tween.EaseType.In);
        tween.SetTrans(Godot.Tween.TransitionType.Sine);
        var ownerAtStart = currentOwner;
        // Ramps volume_db to -80 with a sine ease-in. The callback then stops playback only if the
        // owner slot still holds the same key and the player still exists.
        tween.TweenProperty(player, "volume_db", -80.0, durationSeconds);
        tween.TweenCallback(Godot.Callable.From(() =>
        {
            string? current = System.AppDomain.CurrentDomain.GetData(SharedVoiceOwnerKey) as string;
            if (current != null &&
                string.Equals(current, ownerAtStart, StringComparison.OrdinalIgnoreCase) &&
                Godot.GodotObject.IsInstanceValid(player))
            {
                player.Stop();
            }
        }));

        // Stored so the next Play or fade can kill it through CancelSharedFadeTween.
        System.AppDomain.CurrentDomain.SetData(SharedVoiceFadeTweenKey, tween);
    }

    public static void PlayRandom(System.Collections.Generic.IReadOnlyList<string> resPaths, int seed = -1, float volume = 1f)
    {
        if (resPaths.Count == 0)
        {
            return;
        }

        int index;
        // A negative seed picks uniformly with the shared Random. Otherwise the seed is taken
        // modulo the count, so seed 7 with 3 candidates picks index 1.
        if (seed < 0)
        {
            index = System.Random.Shared.Next(resPaths.Count);
        }
        else
        {
            index = Math.Abs(seed) % resPaths.Count;
        }

        Play(resPaths[index], volume);
    }
}
