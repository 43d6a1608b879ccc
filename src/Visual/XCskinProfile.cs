/*
 * Holds the fixed resource paths and keys for one character skin: voice clips under a single base
 * folder, the card ID that triggers a dedicated clip, two scene paths and a combat position
 * offset. CharacterType names the game character the skin applies to. ModKey is the value other
 * code compares and stores to mark this skin as the active one or as the current voice owner. Each
 * candidate list holds one or more paths from which a clip is picked at random.
 */
using System.Collections.Generic;
using MegaCrit.Sts2.Core.Models.Characters;

namespace ChaosMod.Mechanics.Visual;

/// <summary>XCskin_skin00 (摄政王) 资源映射与候选路径.</summary>
public static class XCskinProfile
{
    public const string ModKey = "chaos_xc_regent01";
    public const string VoiceBasePath = "res://ArtWorks/torrevik/regent_v/";

    /// <summary>语音候选（Godot ResourceLoader 加载）.</summary>
    public const string VoiceSelect = VoiceBasePath + "vo_regent_select_01.ogg";
    public const string VoiceRest = VoiceBasePath + "vo_regent_rest_01.ogg";
    public const string VoiceDefeat = VoiceBasePath + "vo_regent_defeat_01.ogg";
    public const string VoiceHit = VoiceBasePath + "vo_regent_hit_01.ogg";

    /// <summary>
    /// 专属卡牌触发的语音路径 (占位: 复用摄政 vo_regent_buff_01).
    /// </summary>
    public const string VoiceSpecialCard = VoiceBasePath + "vo_regent_buff_01.ogg";

    /// <summary>触发专属语音的卡牌 ID.</summary>
    public const string SpecialCardIdEntry = "CHAOSMOD-ZAnYingst";

    /// <summary>战斗准备点场景.</summary>
    public const string BattleReadyScenePath = "res://ArtWorks/modspine/tscn_point/regent_ready_point.tscn";

    /// <summary>战斗死亡点场景.</summary>
    public const string BattleDeadScenePath = "res://ArtWorks/modspine/tscn_point/regent_dead_point.tscn";

    /// <summary>战斗内玩家位置偏移.</summary>
    public const float CombatPlayerOffsetX = 150f;
    public const float CombatPlayerOffsetY = 0f;

    /// <summary>
    /// Its type name, upper-cased, forms the environment variable and AppDomain key names in
    /// XCskinTarget, for example "XCSKIN_SELECTED_REGENT".
    /// </summary>
    public static readonly System.Type CharacterType = typeof(Regent);

    public static readonly IReadOnlyList<string> VoiceCombatStartCandidates = new[]
    {
        VoiceBasePath + "vo_regent_start_01.ogg"
    };

    public static readonly IReadOnlyList<string> VoiceVictoryCandidates = new[]
    {
        VoiceBasePath + "vo_regent_victory_01.ogg"
    };

    public static readonly IReadOnlyList<string> VoiceAttackCandidates = new[]
    {
        VoiceBasePath + "vo_regent_attack_01.ogg",
        VoiceBasePath + "vo_regent_attack_02.ogg",
        VoiceBasePath + "vo_regent_attack_03.ogg"
    };

    public static readonly IReadOnlyList<string> VoiceSkillAndPowerCandidates = new[]
    {
        VoiceBasePath + "vo_regent_debuff_01.ogg",
        VoiceBasePath + "vo_regent_debuff_02.ogg",
        VoiceBasePath + "vo_regent_buff_02.ogg"
    };

    /// <summary>
    /// Lists every clip path defined in this class, including the dedicated card clip. A clip added
    /// above must also be added here to be loaded ahead of use.
    /// </summary>
    public static readonly IReadOnlyList<string> VoicePrewarmCandidates = new[]
    {
        VoiceBasePath + "vo_regent_select_01.ogg",
        VoiceBasePath + "vo_regent_start_01.ogg",
        VoiceBasePath + "vo_regent_hit_01.ogg",
        VoiceBasePath + "vo_regent_defeat_01.ogg",
        VoiceBasePath + "vo_regent_rest_01.ogg",
        VoiceBasePath + "vo_regent_victory_01.ogg",
        VoiceBasePath + "vo_regent_attack_01.ogg",
        VoiceBasePath + "vo_regent_attack_02.ogg",
        VoiceBasePath + "vo_regent_attack_03.ogg",
        VoiceBasePath + "vo_regent_debuff_01.ogg",
        VoiceBasePath + "vo_regent_debuff_02.ogg",
        VoiceBasePath + "vo_regent_buff_02.ogg",
        VoiceBasePath + "vo_regent_buff_01.ogg"
    };
}
