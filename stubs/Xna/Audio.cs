// A plain stand-in for the XNA Framework 3.1 (Microsoft.Xna.Framework.Audio and .Media): nothing is
// heard; the cues played and the songs started or stopped are listed under the printed screen.
using System.IO;
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine
    {
        /// <summary>
        /// The XACT files are paths relative to the program's folder, and must exist.
        /// </summary>
        internal static void requireFile(string path)
        {
            if (!File.Exists(ContentManager.programPath(path)))
            {
                throw new FileNotFoundException("File not found: " + path);
            }
        }

        public AudioEngine(string settingsFile)
        {
            requireFile(settingsFile);
        }

        public AudioCategory GetCategory(string name)
        {
            return new AudioCategory();
        }

        public void Update()
        {
        }
    }

    public class AudioCategory
    {
        float volume;

        public void SetVolume(float volume)
        {
            this.volume = volume;
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            AudioEngine.requireFile(nonStreamingWaveBankFilename);
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
            AudioEngine.requireFile(filename);
        }

        public void PlayCue(string name)
        {
            Game.sounds.Add("Cue: " + name);
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public class Song
    {
        internal readonly string name;

        internal Song(string name)
        {
            this.name = name;
        }
    }

    public static class MediaPlayer
    {
        static Song playing;

        public static bool IsRepeating { get; set; }
        public static float Volume { get; set; }

        public static void Play(Song song)
        {
            playing = song;
            Game.sounds.Add("Song: " + song.name);
        }

        public static void Stop()
        {
            if (playing != null)
            {
                Game.sounds.Add("Song stopped: " + playing.name);
            }

            playing = null;
        }
    }
}
