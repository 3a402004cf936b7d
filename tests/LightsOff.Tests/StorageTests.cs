/*
 * Runs the full game with a storage device in a temp folder. It checks that a chosen device saves
 * both volumes to LightsOff/lightsoff.xml and that a later run reads them back, that declining a
 * device twice returns to the splash, and that confirming Exit ends the program.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace LightsOff.Tests
{
    /// <summary>
    /// The full game: each test sets trial mode off for itself, and its storage device is a new
    /// folder.
    /// </summary>
    public class StorageTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh folder, and Dispose
        /// turns trial mode back on and deletes the folder.
        /// </summary>
        public StorageTests()
        {
            Guide.IsTrialMode = false;
            StorageDevice.Folder = Path.Combine(Path.GetTempPath(), "LightsOffTests", Guid.NewGuid().ToString());
        }

        public void Dispose()
        {
            Guide.IsTrialMode = true;
            if (Directory.Exists(StorageDevice.Folder))
            {
                Directory.Delete(StorageDevice.Folder, true);
            }
        }

        [Fact]
        public void chosenDeviceSavesTheVolumesAndANewGameReadsThemBack()
        {
            var first = Play.run("A", "A");
            string saved = File.ReadAllText(Path.Combine(StorageDevice.Folder, "LightsOff", "lightsoff.xml"));
            // The second run raises Sound Volume to 55 and leaves Options with B, and the third
            // run must show 55 read from the saved file.
            Play.run("A", "A", "DPadDown", "DPadDown", "A", "A", "B");
            var last = Play.run("A", "A", "DPadDown", "DPadDown", "A");

            Assert.Contains("Storage device selector", first[1]);
            Assert.Contains("-Standard Game- {Red}", first[2]);
            Assert.Contains("<soundVolume>50</soundVolume>", saved);
            Assert.Contains("<musicVolume>50</musicVolume>", saved);
            Assert.Contains("-Sound Volume: 55- {Red}", last[5]);
        }

        [Fact]
        public void noDeviceReturnsToTheSplash()
        {
            var screens = Play.run("A", "B", "B");

            Assert.Contains("Choose a storage device", screens[2]);
            Assert.Contains("[Press any button to begin]", screens[3]);
            Assert.DoesNotContain("storage device", screens[3], StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void exitEndsTheFullGame()
        {
            var screens = Play.run("A", "A", "DPadUp", "A", "A", "B");

            Assert.Contains("want to exit?", screens[4]);
            // A on the question ends the game before another screen is printed, so five screens
            // remain and the last B goes unread.
            Assert.Equal(5, screens.Count);
        }
    }
}
