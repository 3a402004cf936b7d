using System;
using System.Linq;

namespace LightsOff
{
    /// <summary>
    /// The standard levels, one board per level, row by row, 1 for a lit light. They are built once
    /// from a fixed seed, so they are the same on every run: level i is made by pressing a number of
    /// distinct cells that grows with i, so every level can be solved and later levels take more moves.
    /// </summary>
    public static class Levels
    {
        public static byte[,] easyLevels;
        public static byte[,] normalLevels;
        public static byte[,] hardLevels;
        /// <summary>
        /// The fewest presses that turn each level off, indexed by (int)Difficulty and level.
        /// </summary>
        public static int[,] minMoves;

        static Levels()
        {
            Random rand = new Random(250);

            minMoves = new int[3, Game1.NUM_LEVELS];
            easyLevels = makeLevels(rand, Difficulty.DIFFICULTY_EASY, 5);
            normalLevels = makeLevels(rand, Difficulty.DIFFICULTY_NORMAL, 6);
            hardLevels = makeLevels(rand, Difficulty.DIFFICULTY_HARD, 7);
        }

        private static byte[,] makeLevels(Random rand, Difficulty difficulty, int dimensionSize)
        {
            int cellCount = dimensionSize * dimensionSize;
            byte[,] levels = new byte[Game1.NUM_LEVELS, cellCount];

            for (int i = 0; i < Game1.NUM_LEVELS; i++)
            {
                int presses = 1 + (i * (cellCount - 1) / Game1.NUM_LEVELS);
                bool[,] board;
                int fewest;

                // Some sets of presses cancel out; a board with every light off is made again.
                do
                {
                    board = new bool[dimensionSize, dimensionSize];

                    foreach (int cell in Enumerable.Range(0, cellCount).OrderBy(c => rand.Next()).Take(presses))
                    {
                        Game1.flipCross(board, cell % dimensionSize, cell / dimensionSize);
                    }

                    fewest = fewestPresses(board, dimensionSize);
                }
                while (fewest == 0);

                minMoves[(int)difficulty, i] = fewest;

                for (int y = 0; y < dimensionSize; y++)
                {
                    for (int x = 0; x < dimensionSize; x++)
                    {
                        levels[i, (dimensionSize * y) + x] = (byte)(board[x, y] ? 1 : 0);
                    }
                }
            }

            return levels;
        }

        /// <summary>
        /// For each choice of presses on the top row, presses under every light still lit, row by row;
        /// where the bottom row ends dark, the board is off. The fewest presses of those is the minimum.
        /// </summary>
        private static int fewestPresses(bool[,] board, int dimensionSize)
        {
            int fewest = int.MaxValue;

            for (int topRow = 0; topRow < (1 << dimensionSize); topRow++)
            {
                bool[,] lights = (bool[,])board.Clone();
                int presses = 0;

                for (int y = 0; y < dimensionSize; y++)
                {
                    for (int x = 0; x < dimensionSize; x++)
                    {
                        if ((y == 0) ? (((topRow >> x) & 1) == 1) : lights[x, y - 1])
                        {
                            Game1.flipCross(lights, x, y);
                            presses++;
                        }
                    }
                }

                if (Enumerable.Range(0, dimensionSize).All(x => !lights[x, dimensionSize - 1]))
                {
                    fewest = Math.Min(fewest, presses);
                }
            }

            return fewest;
        }
    }
}
