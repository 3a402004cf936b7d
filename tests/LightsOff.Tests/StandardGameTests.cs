/*
 * Plays Standard Game levels through the pad, and Play.solveUntil presses the Solver's answer on
 * each board until a chosen screen appears. The tests read moves, boards, the cursor and the level
 * list back from the printed screens to check winning, retry, each difficulty's board size, the
 * level select's wrap, and flip, undo, reset and cursor wrap.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace LightsOff.Tests
{
    public class StandardGameTests
    {
        /// <summary>
        /// Easy, level 0: splash, Standard Game, Easy, the level select's first level.
        /// </summary>
        static readonly string[] easyLevel0 = { "A", "A", "A", "A" };

        [Fact]
        public void solvedLevelCongratulatesAndIsListedWithItsBestScore()
        {
            // Pressing the Solver's answer must take exactly the level's minimum, so Moves equals
            // Minimum. The after lines end on the level select, with level 0 marked solved in
            // DarkGreen and level 1 selected.
            var screens = Play.solveUntil(easyLevel0, "Congratulations!", "A", "Start", "DPadDown", "DPadDown", "A");
            string won = screens.First(screen => screen.Contains("Congratulations!"));
            int moves = Play.number(won, "Moves: ");

            Assert.Contains("You beat level 0", won);
            Assert.Equal(moves, Play.number(won, "Minimum: "));
            Assert.Contains("Level 0  Best: " + moves + "  Min: " + moves + " {DarkGreen}", screens.Last());
            Assert.Contains("-Level 1  Best: --  Min: " + Levels.minMoves[0, 1] + "- {Red}", screens.Last());

            // An Easy level that is one press's cross of lights lists a Min of 1.
            for (int cell = 0; cell < 25; cell++)
            {
                bool[,] cross = new bool[5, 5];
                // For example, cell 7 presses x=2, y=1. Each level's 25 cells are compared in the
                // same row-by-row order (c%5, c/5), where 1 means lit.
                Game1.flipCross(cross, cell % 5, cell / 5);

                for (int i = 0; i < Game1.NUM_LEVELS; i++)
                {
                    if (Enumerable.Range(0, 25).All(c => (Levels.easyLevels[i, c] == 1) == cross[c % 5, c / 5]))
                    {
                        Assert.Equal(1, Levels.minMoves[0, i]);
                    }
                }
            }
        }

        [Fact]
        public void retryPlaysTheStandardTrackAgain()
        {
            var screens = Play.solveUntil(easyLevel0, "Congratulations!", "DPadDown", "A");

            // The third screen from the end is the win screen, which stops the track. DPadDown
            // then A picks retry, which starts the track again on level 0.
            Assert.Contains("Song stopped: OneSlyMove", screens[screens.Count - 3]);
            Assert.Contains("Song: OneSlyMove", screens.Last());
            Assert.Contains("Track: One Sly Move - Kevin MacLeod", screens.Last());
            Assert.Contains("Level: 0", screens.Last());
        }

        [Fact]
        public void difficultiesGiveTheirBoardSizesAndLevelSelectWraps()
        {
            // DPadUp from level 0 wraps to 249 and DPadDown wraps back. LeftTrigger from 0 gives
            // 249, RightTrigger from 249 gives 0 and then 5, and LeftTrigger from 5 gives 0. Start
            // then A at screens 19 and 20 reaches the difficulty menu again, so the pause menu is
            // expected to reopen on the item chosen last.
            var screens = Play.run("A", "A", "A", "DPadUp", "DPadDown", "LeftTrigger", "RightTrigger", "RightTrigger", "LeftTrigger", "B", "A", "A",
                "Start", "DPadDown", "A", "DPadDown", "A", "A", "Start", "A", "DPadDown", "A", "A");

            Assert.Contains("-Level 0  Best: --", screens[3]);
            Assert.Contains("-Level 249  Best: --", screens[4]);
            Assert.Contains("-Level 0  Best: --", screens[5]);
            Assert.Contains("-Level 249  Best: --", screens[6]);
            Assert.Contains("-Level 0  Best: --", screens[7]);
            Assert.Contains("-Level 5  Best: --", screens[8]);
            Assert.Contains("-Level 0  Best: --", screens[9]);
            Assert.Contains("-Easy- {Red}", screens[10]);
            Assert.Equal(5, Play.board(screens[12]).GetLength(0));
            Assert.Equal(6, Play.board(screens[18]).GetLength(0));
            Assert.Equal(7, Play.board(screens[23]).GetLength(0));
        }

        [Fact]
        public void flipUndoResetAndTheCursorWrap()
        {
            int cursorX, cursorY;
            // The press at the corner (0,0) changes only three cells. B undoes it, and after two
            // presses Y resets to the level with Moves 0. Two DPadLeft presses from x=1 wrap to 4,
            // and DPadUp from y=0 wraps to 4.
            var screens = Play.run(easyLevel0.Concat(new[] { "A", "B", "A", "DPadRight", "A", "Y", "DPadLeft", "DPadLeft", "DPadUp" }).ToArray());
            bool[,] level = Play.board(screens[4]);
            bool[,] flipped = Play.board(screens[5]);
            int changed = 0;

            for (int x = 0; x < 5; x++)
            {
                for (int y = 0; y < 5; y++)
                {
                    if (level[x, y] != flipped[x, y])
                    {
                        changed++;
                    }
                }
            }
            Assert.Equal(3, changed);
            Assert.True(level[0, 0] != flipped[0, 0] && level[1, 0] != flipped[1, 0] && level[0, 1] != flipped[0, 1]);
            Assert.Contains("Moves: 1", screens[5]);
            Assert.Equal(level, Play.board(screens[6]));
            Assert.Contains("Moves: 0", screens[6]);
            Assert.Contains("Moves: 2", screens[9]);
            Assert.Equal(level, Play.board(screens[10]));
            Assert.Contains("Moves: 0", screens[10]);
            Play.board(screens[12], out cursorX, out cursorY);
            Assert.Equal(4, cursorX);
            Play.board(screens[13], out cursorX, out cursorY);
            Assert.Equal(4, cursorY);
        }
    }
}
