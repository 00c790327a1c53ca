/*
 * Checks two helpers: Format on a list, where an item shows as quoted text with its type and null
 * shows as '' with (-), and ToTask on a wait handle.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SelriVex.Tools;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The core's helpers for log text and for waiting on a handle.
    /// </summary>
    [Collection("app")]
    public class ToolsTests
    {
        [Fact]
        public void ListWithNullItemIsFormatted()
        {
            var text = new List<string> { "a", null }.Format(Accounts.NewContext());

            Assert.Contains("'a' (String)", text);
            Assert.Contains("'' (-)", text);
        }

        [Fact]
        public async Task AwaitedHandleIsNotSignalledAgain()
        {
            using var signal = new AutoResetEvent(false);
            // ToTask's wait consumes the auto-reset signal, so the later WaitOne times out after
            // 500 ms and returns false.
            var waiting = signal.ToTask();
            signal.Set();

            Assert.True(await waiting);
            Assert.False(signal.WaitOne(500));
        }
    }
}
