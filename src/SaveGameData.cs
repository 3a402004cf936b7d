using System;

namespace LightsOff
{
    /// <summary>
    /// Serializable so the whole record can be written to and read from storage in one piece.
    /// </summary>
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

        public SaveGameData()
        {
            easyBestNumberOfMoves = new int[250];
            normalBestNumberOfMoves = new int[250];
            hardBestNumberOfMoves = new int[250];
            easyLevelCompleted = new bool[250];
            normalLevelCompleted = new bool[250];
            hardLevelCompleted = new bool[250];
            // One best time-attack score per difficulty.
            bestTimeAttackScore = new long[3];

        }
    }
}
