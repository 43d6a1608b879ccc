/*
 * Optional timing instrumentation that stays off until Enabled is set. Start takes a Stopwatch
 * timestamp, or 0 when disabled, and LogIfSlow later turns it into whole milliseconds and logs a
 * line only when the span reaches the threshold. Mark writes messages into a fixed 32-slot ring,
 * and DumpMarks joins them oldest first. Every entry point checks Enabled first, so when off they
 * cost one flag read. The shared counters use Interlocked so that calls from several threads do
 * not lose updates.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using MegaCrit.Sts2.Core.Logging;

namespace ChaosMod.Mechanics.Perf;

/// <summary>
/// 启动与切换链路耗时打点. 默认关闭.
/// </summary>
public static class ChaosPerf
{
    /// <summary>
    /// Stored as an int rather than a bool so Volatile can publish the flag across threads; 0 means
    /// off.
    /// </summary>
    private static int _enabled;
    /// <summary>
    /// Log budget shared by both LogIfSlow overloads. Each slow span decrements it before logging,
    /// so exactly 200 lines are written; the 201st sees -1 and is dropped.
    /// </summary>
    private static int _remaining = 200;
    private const int MarkCapacity = 32;
    private static readonly MarkEntry[] _marks = new MarkEntry[MarkCapacity];
    private static int _markIndex;

    public static bool Enabled
    {
        get => Volatile.Read(ref _enabled) != 0;
        set => Volatile.Write(ref _enabled, value ? 1 : 0);
    }

    /// <summary>返回 0 表示未启用; 启用时返回当前时间戳.</summary>
    public static long Start()
    {
        return Enabled ? Stopwatch.GetTimestamp() : 0;
    }

    /// <summary>记录一个时间标记.</summary>
    public static void Mark(string message)
    {
        if (!Enabled)
        {
            return;
        }

        // The first mark lands in slot 1, not 0. The 33rd mark wraps to 33 % 32 = 1 and overwrites
        // the oldest entry.
        int slot = Interlocked.Increment(ref _markIndex);
        _marks[slot % MarkCapacity] = new MarkEntry(Stopwatch.GetTimestamp(), message);
    }

    /// <summary>返回最近 32 个时间标记拼成的一行文本 (需 Enabled).</summary>
    public static string DumpMarks()
    {
        if (!Enabled)
        {
            return string.Empty;
        }

        int lastIndex = Volatile.Read(ref _markIndex);
        var sb = new StringBuilder(512);
        // Covers the last 32 indices. With lastIndex 40 it walks 9..40; with lastIndex 5 it walks
        // 0..5, and slot 0, still unwritten, is skipped by the null check.
        int firstIndex = Math.Max(0, lastIndex - MarkCapacity + 1);
        for (int i = firstIndex; i <= lastIndex; i++)
        {
            MarkEntry e = _marks[i % MarkCapacity];
            if (e.Message == null)
            {
                continue;
            }

            if (sb.Length > 0)
            {
                sb.Append(" | ");
            }

            sb.Append(e.Message);
        }

        return sb.ToString();
    }

    readonly struct MarkEntry
    {
        public readonly long Timestamp;
        public readonly string Message;

        public MarkEntry(long timestamp, string message)
        {
            Timestamp = timestamp;
            Message = message;
        }
    }

    public static void LogIfSlow(long startTimestamp, string message)
    {
        LogIfSlow(startTimestamp, message, 4);
    }

    public static void LogIfSlow(long startTimestamp, string message, int thresholdMs)
    {
        // A start of 0 means Start ran while disabled, so the span is ignored even if Enabled was
        // switched on since then.
        if (!Enabled || startTimestamp == 0)
        {
            return;
        }

        long elapsedMs = ElapsedMs(startTimestamp);
        if (elapsedMs < thresholdMs)
        {
            return;
        }

        if (Interlocked.Decrement(ref _remaining) < 0)
        {
            return;
        }

        Log.Info("[ChaosMod][Perf] " + message + " ms=" + elapsedMs);
    }

    public static void LogIfSlow(long startTimestamp, Func<string> messageFactory, int thresholdMs = 4)
    {
        if (!Enabled || startTimestamp == 0)
        {
            return;
        }

        long elapsedMs = ElapsedMs(startTimestamp);
        if (elapsedMs < thresholdMs)
        {
            return;
        }

        if (Interlocked.Decrement(ref _remaining) < 0)
        {
            return;
        }

        Log.Info("[ChaosMod][Perf] " + messageFactory() + " ms=" + elapsedMs);
    }

    private static long ElapsedMs(long startTimestamp)
    {
        // Ticks are scaled by Frequency. At 10,000,000 ticks per second, 45,000 ticks are 4.5 ms,
        // truncated to 4, which meets the default threshold of 4.
        return (long)((Stopwatch.GetTimestamp() - startTimestamp) * 1000.0 / Stopwatch.Frequency);
    }
}
