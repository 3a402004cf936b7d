/*
 * Serializable record of player progress: per-level completion flags and best move counts for each
 * difficulty, a time-attack score array, and sound and music volume settings.
 */
using System;

namespace LightsOff
{
    [Serializable]
    public class SaveGameData
    {
        public bool[] easyLevelCompleted;
        public bool[] normalLevelCompleted;
        public bool[] hardLevelCompleted;
        public int[] easyBestNumberOfMoves;
        public int[] normalBestNumberOfMoves;
        public int[] hardBestNumberOfMoves;
        public long[] bestTimeAttackScore;
        public int soundVolume;
        public int musicVolume;

        /// <summary>
        /// Sizes each per-level array to Game1.NUM_LEVELS and the score array to three entries;
        /// flags start false, and counts and volumes start at 0.
        /// </summary>
        public SaveGameData()
        {
            easyBestNumberOfMoves = new int[Game1.NUM_LEVELS];
            normalBestNumberOfMoves = new int[Game1.NUM_LEVELS];
            hardBestNumberOfMoves = new int[Game1.NUM_LEVELS];
            easyLevelCompleted = new bool[Game1.NUM_LEVELS];
            normalLevelCompleted = new bool[Game1.NUM_LEVELS];
            hardLevelCompleted = new bool[Game1.NUM_LEVELS];
            bestTimeAttackScore = new long[3];

        }
    }
}
