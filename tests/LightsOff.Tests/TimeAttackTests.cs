/*
 * Plays Easy Time Attack runs and reads the clock, score and board from the screens. It checks
 * that A after a run ends starts a new five-minute run, that solving a puzzle adds time and gives
 * a new board, that X skips for ten seconds, and that the trial stops at the fifth puzzle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace LightsOff.Tests
{
    public class TimeAttackTests
    {
        /// <summary>
        /// Splash, Time Attack Mode, Easy.
        /// </summary>
        static readonly string[] easyRun = { "A", "DPadDown", "A", "A" };

        /// <summary>
        /// Reads "Time: M:SS" as minutes and seconds, so "Time: 4:50" gives 4 minutes 50 seconds.
        /// </summary>
        static TimeSpan time(string screen)
        {
            Match match = Regex.Match(screen, @"Time: (\d+):(\d\d)");
            return new TimeSpan(0, int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value));
        }

        [Fact]
        public void playAgainStartsAFullRun()
        {
            // After the wait line the run has ended with Score 0, and A starts a new board at 5:00
            // that a cursor move leaves unchanged.
            var screens = Play.run(easyRun.Concat(new[] { "wait 301", "A", "DPadRight" }).ToArray());

            Assert.Equal(TimeSpan.FromMinutes(5), time(screens[4]));
            Assert.Contains("Score: 0", screens[5]);
            Assert.Equal(TimeSpan.FromMinutes(5), time(screens[6]));
            Assert.Equal(TimeSpan.FromMinutes(5), time(screens[7]));
            Assert.DoesNotContain("Play Again", screens[7]);
        }

        [Fact]
        public void solvedPuzzleGivesTimeAndSkipCostsTenSeconds()
        {
            var screens = Play.solveUntil(easyRun, "Level: 1", "DPadRight", "X", "wait 400", "DPadDown", "A");
            // solved is the first screen of level 1. The two screens after it are consecutive, so
            // X must take exactly ten seconds off the time shown after DPadRight.
            int solved = screens.FindIndex(screen => screen.Contains("Level: 1"));

            Assert.NotEqual(Play.board(screens[solved - 1]), Play.board(screens[solved]));
            Assert.True(time(screens[solved + 1]) > TimeSpan.FromMinutes(5));
            Assert.Equal(time(screens[solved + 1]) - TimeSpan.FromSeconds(10), time(screens[solved + 2]));
            Assert.NotEqual(Play.board(screens[solved + 1]), Play.board(screens[solved + 2]));
            Assert.Contains("Score: 1", screens[solved + 3]);
            Assert.Contains("High Score: 1", screens[solved + 3]);
            Assert.Contains("-Back to Main- {Red}", screens[solved + 4]);
            Assert.Contains("-Time Attack Mode- {Red}\nOptions", screens[solved + 5]);
        }

        [Fact]
        public void trialEndsAtTheFifthSolvedPuzzle()
        {
            var screens = Play.solveUntil(easyRun, "[lightsoffupsell]");

            Assert.Contains("Level: 4", screens[screens.Count - 2]);
            Assert.Contains("[lightsoffupsell]", screens.Last());
        }
    }
}
