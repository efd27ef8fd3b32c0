/*
 * Checks three shared pieces of the program: the static Logger's error and warning counts and its
 * callback, UnityVersionDetails version thresholds, and the string and number extension methods
 * that turn bad or empty input into zero, false or the text unchanged.
 */
using System.Collections.Generic;
using Calranex.Unity.Connection.COBRASImport;
using Calranex.Utility;
using Xunit;

namespace Import.Tests
{
    /// <summary>
    /// Logger keeps its counts and callback in static state, so these tests sit in a named
    /// collection and must not run alongside other tests that log.
    /// </summary>
    [Collection("Logger")]
    public class FoundationTests
    {
        [Fact]
        public void LoggerCountsErrorsAndWarningsAndFeedsTheCallback()
        {
            var reported = new List<string>();
            // The callback is attached before the counts are cleared, and the finally block
            // detaches it so later tests do not keep filling this list.
            Logger.AttachErrorWarningInfoCallbackMethod(reported.Add);
            Logger.ClearErrorAndWarningCounts();
            try
            {
                Logger.Log("(error) first");
                Logger.Log("(warning) second");
                Logger.Log("plain progress line");
                // This text has no error tag, yet the test expects it to count as the second error
                // and to reach the callback, so here the flag arguments decide, not the text.
                Logger.Log("CSV parse complete, see the failure log", true, true, false, false, true);
                // A debug-only line is expected neither to count nor to reach the callback.
                Logger.Log("[debug] only in debug mode", true, true, false, true);

                Assert.Equal(2, Logger.ErrorCount);
                Assert.Equal(1, Logger.WarningCount);
                Assert.Equal(new[] { "(error) first", "(warning) second", "CSV parse complete, see the failure log" }, reported);

                Logger.ClearErrorAndWarningCounts();
                Assert.Equal(0, Logger.ErrorCount + Logger.WarningCount);
            }
            finally
            {
                Logger.AttachErrorWarningInfoCallbackMethod(null);
            }
        }

        [Fact]
        public void VersionComparisonPutsConnectionAfterUnity()
        {
            var connection = new UnityVersionDetails { Major = 8, Minor = 5, Rev = 1, Build = 0, IsConnection = true };
            Assert.True(connection.IsVersionAtLeast(8, 5, 0, 0, 0, true));
            Assert.True(connection.IsVersionAtLeast(8, 5, 1));
            Assert.False(connection.IsVersionAtLeast(8, 6, 0, 0, 0, true));
            Assert.False(connection.IsVersionAtLeast(9, 0, 0));
            Assert.True(connection.IsVersionAtLeast(4, 1, 0, 0, 0, false));

            var unity = new UnityVersionDetails { Major = 5, Minor = 0, IsConnection = false };
            Assert.True(unity.IsVersionAtLeast(4, 1, 0, 0, 0, false));
            Assert.False(unity.IsVersionAtLeast(7, 0, 0, 0, 0, true));
        }

        [Fact]
        public void ConversionsOfEmptyOrBadTextGiveZeroOrFalse()
        {
            Assert.Equal(0, "".ToInt());
            Assert.Equal(0, ((string)null).ToInt());
            // Trailing junk gives 0 rather than 12, while surrounding spaces are accepted.
            Assert.Equal(0, "12x".ToInt());
            Assert.Equal(42, " 42 ".ToInt());
            Assert.Equal(0L, "bad".ToLong());
            Assert.True("True".ToBool());
            // Numeric "-1" counts as true; empty text and "no" do not.
            Assert.True("-1".ToBool());
            Assert.False("".ToBool());
            Assert.False("no".ToBool());
            Assert.Equal("abc-1", "{abc-1}".RemoveBraces());
            Assert.Equal("not a date", "not a date".ConvertToDateFormat("G"));
            Assert.True("Standard".ContainedInList("standard", "Error"));
            Assert.True(8.ContainedInList(8, 1));
            Assert.False(3.ContainedInList(8, 1));
        }
    }
}
