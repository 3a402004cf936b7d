/*
 * Checks that the splash comes first and that A opens the main menu with Standard Game selected.
 */
using Xunit;

namespace LightsOff.Tests
{
    public class StartTests
    {
        [Fact]
        public void splashThenAOpensTheMainMenu()
        {
            var screens = Play.run("A");

            Assert.Contains("[Press any button to begin]", screens[0]);
            Assert.Contains("-Standard Game- {Red}\nTime Attack Mode\nOptions\nHelp\nExit\n", screens[1]);
        }
    }
}
