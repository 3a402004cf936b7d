/*
 * Drives the menus through Play.run, where screens[0] is the splash and screens[k] is the screen
 * after the k-th typed line. It checks which item is selected (drawn between dashes with {Red})
 * and the text and volumes each menu shows.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace LightsOff.Tests
{
    public class MenuTests
    {
        [Fact]
        public void mainMenuWrapsAndOptionsShowTheVolumes()
        {
            // Three DPadUp presses from Standard Game wrap to Exit, then go to Help, then Options,
            // and A opens Options at screen 5.
            var screens = Play.run("A", "DPadUp", "DPadUp", "DPadUp", "A");

            Assert.Contains("-Exit- {Red}", screens[2]);
            Assert.Contains("-Sound Volume: 50- {Red}\nMusic Volume: 50\n", screens[5]);
        }

        [Fact]
        public void helpScreensShowTheirTextAndBGoesBackAScreenAtATime()
        {
            var screens = Play.run("A", "DPadUp", "DPadUp", "A", "A", "B", "DPadDown", "A", "B", "B");

            Assert.Contains("-Standard- {Red}\nTime Attack\n", screens[4]);
            Assert.Contains("Goal: Try to turn all of the lights off in the fewest moves.", screens[5]);
            Assert.Contains("-Standard- {Red}", screens[6]);
            Assert.Contains("You start with 5 minutes on the clock.", screens[8]);
            Assert.Contains("-Time Attack- {Red}", screens[9]);
            Assert.Contains("-Help- {Red}", screens[10]);
        }

        [Fact]
        public void optionsVolumeStopsAt100AndAt0()
        {
            List<string> lines = new List<string> { "A", "DPadDown", "DPadDown", "A" };
            lines.AddRange(Enumerable.Repeat("A", 5));
            lines.AddRange(Enumerable.Repeat("DPadRight", 6));
            // Five A presses raise Sound Volume from 50 to 75 by fives. Six DPadRight presses
            // reach 100 on the fifth and hold there. Then 21 DPadLeft presses reach 5 at screen
            // 34, 0 at screen 35, and stay at 0.
            lines.AddRange(Enumerable.Repeat("DPadLeft", 21));

            var screens = Play.run(lines.ToArray());

            Assert.Contains("-Sound Volume: 75- {Red}", screens[9]);
            Assert.Contains("-Sound Volume: 100- {Red}", screens[14]);
            Assert.Contains("-Sound Volume: 100- {Red}", screens[15]);
            Assert.Contains("-Sound Volume: 5- {Red}", screens[34]);
            Assert.Contains("-Sound Volume: 0- {Red}", screens[35]);
            Assert.Contains("-Sound Volume: 0- {Red}", screens[36]);
        }
    }
}
