/*
 * Plays into a board and opens the pause menu with Start. It checks the volume item, that B, Start
 * or Resume brings back the unchanged board, that Quit asks a Yes/No question first, and that Time
 * Attack's pause menu lists no Change Level.
 */
using Xunit;

namespace LightsOff.Tests
{
    public class PauseTests
    {
        [Fact]
        public void dPadChangesTheVolumes()
        {
            // Screen 4 is the first Easy board, and three DPadDown presses from the pause menu's
            // first item reach Sound Volume, which moves by 5 each way.
            var screens = Play.run("A", "A", "A", "A", "Start", "DPadDown", "DPadDown", "DPadDown", "DPadRight", "DPadLeft");

            Assert.Contains("-Sound Volume: 50- {Red}", screens[8]);
            Assert.Contains("-Sound Volume: 55- {Red}", screens[9]);
            Assert.Contains("-Sound Volume: 50- {Red}", screens[10]);
        }

        [Fact]
        public void resumeReturnsToTheSameBoardAndQuitAsksFirst()
        {
            var screens = Play.run("A", "A", "A", "A", "DPadRight", "A", "Start", "B", "Start", "Start", "Start", "A",
                "Start", "DPadUp", "A", "DPadDown", "A", "A", "DPadUp", "A");
            // Screen 6 is the board after one press at x=1, and screens 8, 10 and 12, after B, a
            // second Start and Resume, must match it. DPadUp wraps to Quit, and choosing No at
            // screen 17 returns to the pause menu.
            bool[,] played = Play.board(screens[6]);

            Assert.Contains("Paused", screens[7]);
            Assert.Equal(played, Play.board(screens[8]));
            Assert.DoesNotContain("Paused", screens[8]);
            Assert.Equal(played, Play.board(screens[10]));
            Assert.Equal(played, Play.board(screens[12]));
            Assert.DoesNotContain("Paused", screens[12]);
            Assert.Contains("-Quit- {Red}", screens[14]);
            Assert.Contains("Your progress in this level", screens[15]);
            Assert.Contains("-No- {Red}", screens[16]);
            Assert.Contains("Paused", screens[17]);
            Assert.Contains("-Yes- {Red}", screens[19]);
            Assert.Contains("-Standard Game- {Red}", screens[20]);
        }

        [Fact]
        public void timeAttackPauseHasNoChangeLevel()
        {
            var screens = Play.run("A", "DPadDown", "A", "A", "Start", "DPadDown", "DPadDown", "DPadUp");

            Assert.DoesNotContain("Change Level", screens[5]);
            Assert.Contains("-Change Difficulty- {Red}", screens[6]);
            Assert.Contains("-Sound Volume: 50- {Red}", screens[7]);
            Assert.Contains("-Change Difficulty- {Red}", screens[8]);
        }
    }
}
