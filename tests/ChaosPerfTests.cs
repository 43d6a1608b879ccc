/*
 * Checks ChaosPerf's switch, slow-step log and mark buffer. Enabled starts false, and while it is,
 * nothing is printed or kept. A test that turns it on turns it off again in finally, so later
 * tests find it off.
 */
using System.Linq;
using System.Text.RegularExpressions;
using ChaosMod.Mechanics.Perf;
using Xunit;

namespace ChaosMod.Tests;

public class ChaosPerfTests
{
    [Fact]
    public void OffUntilEnabled()
    {
        Assert.False(ChaosPerf.Enabled);
        long start = ChaosPerf.Start();
        Assert.Equal(0, start);
        ChaosPerf.Mark("off");
        Assert.Empty(Game.Printed(() => ChaosPerf.LogIfSlow(start, "off", 0)));
        Assert.Equal("", ChaosPerf.DumpMarks());
    }

    [Fact]
    public void SlowStepsAreLoggedAtMost200Times()
    {
        ChaosPerf.Enabled = true;
        try
        {
            long start = ChaosPerf.Start();
            bool built = false;
            // With 60000 a just-started step does not count as slow, and the message builder must
            // not even run.
            Assert.Empty(Game.Printed(() => ChaosPerf.LogIfSlow(start, () => { built = true; return "fast"; }, 60000)));
            Assert.False(built);

            string printed = Game.Printed(() =>
            {
                for (int i = 0; i < 201; i++)
                {
                    ChaosPerf.LogIfSlow(start, "slow", 0);
                }
            });
            // 201 slow steps print 200 lines; the 201st is dropped.
            Assert.Equal(200, Regex.Matches(printed, @"\[ChaosMod\]\[Perf\] slow ms=\d+").Count);
        }
        finally
        {
            ChaosPerf.Enabled = false;
        }
    }

    [Fact]
    public void DumpGivesTheLast32MarksOldestFirst()
    {
        ChaosPerf.Enabled = true;
        try
        {
            for (int i = 1; i <= 40; i++)
            {
                ChaosPerf.Mark("m" + i);
            }

            // Marks m1 to m40 keep only m9 to m40, the last 32, joined by " | " from oldest.
            Assert.Equal(string.Join(" | ", Enumerable.Range(9, 32).Select(i => "m" + i)), ChaosPerf.DumpMarks());
        }
        finally
        {
            ChaosPerf.Enabled = false;
        }
    }
}
