/*
 * Checks the Solver on boards made by pressing random crosses from all-off, so each one has an
 * answer, and on one board it must reject.
 */
using System;
using Xunit;

namespace LightsOff.Tests
{
    public class SolverTests
    {
        [Fact]
        public void solutionTurnsEveryLightOff()
        {
            // A fixed seed gives the same boards on every run, made with 2*size presses, such as
            // 10 on a 5x5 board.
            Random rand = new Random(7);

            for (int size = 5; size <= 7; size++)
            {
                bool[,] board = new bool[size, size];
                for (int i = 0; i < 2 * size; i++)
                {
                    Game1.flipCross(board, rand.Next(size), rand.Next(size));
                }
                Solver solver = new Solver(board);

                Assert.True(solver.solve());
                for (int x = 0; x < size; x++)
                {
                    for (int y = 0; y < size; y++)
                    {
                        if (solver.solution[x, y])
                        {
                            Game1.flipCross(board, x, y);
                        }
                    }
                }
                Assert.Equal(new bool[size, size], board);
            }
        }

        [Fact]
        public void unsolvableBoardGivesFalse()
        {
            bool[,] board = new bool[5, 5];
            // A single lit corner on a 5x5 board has no set of presses that clears it.
            board[0, 0] = true;

            Assert.False(new Solver(board).solve());
        }
    }
}
