/*
 * Check should find the test run's own process by its name and report false for a name no process
 * has.
 */
using System.Diagnostics;
using Xunit;

namespace DrumSheet.Tests
{
    public class CheckProcessTests
    {
        [Fact]
        public void FindsRunningProcessOnlyByItsName()
        {
            Assert.True(CheckProcess.CheckProcess.Check(Process.GetCurrentProcess().ProcessName));
            Assert.False(CheckProcess.CheckProcess.Check("no-such-drum-process"));
        }
    }
}
