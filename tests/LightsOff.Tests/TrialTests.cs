/*
 * Checks that level 5 is shown in DimGray and opens the upsell, that confirming Exit opens it too,
 * and that A on that upsell ends the program, leaving ten screens.
 */
using Xunit;

namespace LightsOff.Tests
{
    public class TrialTests
    {
        [Fact]
        public void levelFiveAndExitOpenTheUpsellWhoseAEndsTheProgram()
        {
            var screens = Play.run("A", "A", "A", "RightTrigger", "A", "B", "DPadUp", "A", "A", "A", "B");

            Assert.Contains("-Level 5  Best: --  Min: " + Levels.minMoves[0, 5] + "- {DimGray}", screens[4]);
            Assert.Contains("[lightsoffupsell]", screens[5]);
            Assert.Contains("-Standard Game- {Red}", screens[6]);
            Assert.Contains("want to exit?", screens[8]);
            Assert.Contains("[lightsoffupsell]", screens[9]);
            Assert.Equal(10, screens.Count);
        }
    }
}
