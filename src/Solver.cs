/*
 * Finds a set of cells to press so that adding each pressed cell's cross-shaped neighbourhood,
 * modulo 2, brings every cell of a 0/1 grid to one target value. The constructor only copies the
 * grid. solve calls solveProblem for target 0 and, if that fails, for target 1. solveProblem
 * builds an augmented matrix with one row and one column per cell, and sweep reduces it by
 * Gauss-Jordan elimination, swapping rows in place and columns through the cols map. solve then
 * reads the pivot rows back into solution, which getMinimumMoves counts.
 */
using System;
using System.Linq;

namespace LightsOff
{
    class Solver
    {
        /// <summary>
        /// Augmented matrix with one row per cell and np entries per row; the last entry, at index
        /// n, holds the right-hand side.
        /// </summary>
        int[][] mat;
        /// <summary>
        /// Column permutation: logical column j is stored at physical index cols[j], so columns are
        /// swapped without moving data.
        /// </summary>
        int[] cols;
        /// <summary>
        /// solveProblem sets m and n to the cell count; np is n + 1 to include the right-hand side.
        /// </summary>
        int m;
        int n;
        int np;
        /// <summary>
        /// Current pivot row and column; once sweep finishes it equals the rank, so logical columns
        /// below r are pivots.
        /// </summary>
        int r;
        /// <summary>
        /// Upper bound on pivots, lowered to r when no nonzero coefficient remains.
        /// </summary>
        int maxr;
        int rowcount;
        int colcount;
        int[][] cells;


        /// <summary>
        /// Cells to press, filled by solve; left all false when neither target can be reached.
        /// </summary>
        public bool[,] solution;

        /// <summary>
        /// Counts the true entries of solution, so solve must run first; because free variables are
        /// set false, this is the count for that one solution.
        /// </summary>
        public int getMinimumMoves()
        {
            int moveCount = 0;
            for (int i = 0; i < solution.GetLength(0); i++)
            {
                for (int j = 0; j < solution.GetLength(1); j++)
                {
                    if (solution[i, j])
                        moveCount++;
                }
            }
            return moveCount;
        }

        public Solver(bool[,] matrix)
        {
            rowcount = matrix.GetLength(0);
            colcount = matrix.GetLength(1);

            cells = new int[rowcount][];
            for (int i = 0; i < rowcount; i++)
            {
                cells[i] = new int[colcount];
                for (int j = 0; j < colcount; j++)
                {
                    if (matrix[i, j])
                        cells[i][j] = 1;
                    else
                        cells[i][j] = 0;
                }
            }
        }

        /// <summary>
        /// Reads through cols; setmat writes the same way and reduces every stored value to 0 or 1
        /// with modulate.
        /// </summary>
        public int getmat(int i, int j)
        {
            return mat[i][cols[j]];
        }

        public void setmat(int i, int j, int val)
        {
            mat[i][cols[j]] = modulate(val);
        }

        public bool solve()
        {

            solution = new bool[rowcount, colcount];
            // Target 0 is tried first, and the first solvable target wins; each attempt rebuilds
            // mat from scratch.
            for (int p = 0; p <= 1; p++)
            {
                if (solveProblem(p))
                {
                    // mat now has solution
                    // get the columns in order
                    int[] thecols = new int[rowcount * colcount];
                    // Inverts the permutation: thecols[v] is the position where original variable
                    // v ended up.
                    for (int j = 0; j < n; j++)
                    {
                        thecols[cols[j]] = j;
                    }

                    // now get the values from mat and transform it to our bool[,] solution
                    for (int j = 0; j < colcount; j++)
                    {
                        for (int i = 0; i < rowcount; i++)
                        {
                            int k = thecols[i * colcount + j];
                            // Positions below r are pivot columns, whose rows now read variable =
                            // right-hand side; the rest are free variables, fixed at false.
                            // Example: on a 2x3 grid, cell (1,2) is variable 5; if thecols[5] is 2
                            // and r is 6, its press comes from row 2's last entry.
                            if (k < r)
                            {
                                int val = getmat(k, n);
                                if (val > 0)
                                    solution[i, j] = true;
                                else
                                    solution[i, j] = false;
                            }
                            else
                            {
                                solution[i, j] = false;
                            }
                        }
                    }

                    return true;
                }
            }
            // if we fell through both attempts, there's no solution
            return false;

        }

        public void initMatrix()
        {
            // Relies on solveProblem having set m and n first.
            maxr = Math.Min(m, n);

            int max_row = colcount * rowcount;
            mat = new int[max_row][];
            for (int j = 0; j < colcount; j++)
            {
                for (int i = 0; i < rowcount; i++)
                {
                    // Row-major variable index: row 1, column 2 on a 3-wide grid gives k = 5.
                    int k = i * colcount + j;
                    int[] row = new int[max_row + 1];
                    mat[k] = row;
                    // initialize everything to 0 first
                    for (int z = 0; z < np; z++)
                    {
                        row[z] = 0;
                    }
                    // Marks the cell itself and each in-bounds orthogonal neighbour; the edge
                    // checks stop k - 1 and k + 1 from wrapping into the next row.
                    row[k] = 1;
                    if (j > 0)
                    {
                        row[k - 1] = 1;
                    }
                    if (i > 0)
                    {
                        row[k - colcount] = 1;
                    }
                    if (j < colcount - 1)
                    {
                        row[k + 1] = 1;
                    }
                    if (i < rowcount - 1)
                    {
                        row[k + colcount] = 1;
                    }
                }
            }
            // Starts as the identity, including the right-hand side column at index n.
            cols = new int[np];
            for (int i = 0; i < np; i++)
            {
                cols[i] = i;
            }
        }

        /// <summary>
        /// Builds the system for making every cell equal goal and reports whether it is solvable;
        /// the reduced result stays in mat and r for solve to read.
        /// </summary>
        public bool solveProblem(int goal)
        {
            int axissize = colcount*rowcount;
            m = axissize;
            n = axissize;
            np = n + 1;

            initMatrix();

            for (int i = 0; i < colcount; i++)
            {
                for (int j = 0; j < rowcount; j++)
                {
                    // Right-hand side is the change each cell needs: with goal 0, a cell at 1
                    // gives 0 - 1 = -1, which modulate turns into 1.
                    mat[j * colcount + i][n] = modulate(goal - cells[j][i]);
                }
            }

            return sweep();
        }

        public bool sweep()
        {
            r = 0;
            while (r < maxr)
            {
                if (!sweepStep())
                    return false;
                // When sweepStep runs out of pivots it lowers maxr to r, so this exit leaves r at
                // the rank instead of advancing it.
                if (r == maxr)
                    break;
                r++;
            }
            // the problem is solvable only if no contradictions were found
            return true;
        }

        /// <summary>
        /// Scans column by column, then row by row, from (r, r); the first nonzero entry becomes
        /// the pivot.
        /// </summary>
        public bool sweepStep()
        {
            bool allZero = true;

            for (int j = r; j < n; j++)
            {
                for (int i = r; i < m; i++)
                {
                    int val = getmat(i, j);
                    if (val != 0)
                        allZero = false;

                    // Entries are kept at 0 or 1, so invert returns the entry itself and any
                    // nonzero entry serves as a pivot.
                    int val_inv = invert(val);

                    if (val_inv != 0)
                    {

                        // Scales the pivot row so the pivot is 1, starting at r because earlier
                        // columns of these rows are already zero.
                        for (int k = r; k < np; k++)
                        {
                            setmat(i, k, ( getmat(i, k) * val_inv ));

                        }

                        doBasicSweep(i, j);
                        return true;
                    }
                }
            }
            // The remaining coefficient block is all zero, so any nonzero right-hand side in those
            // rows reads 0 = 1 and makes the system unsolvable.
            if (allZero)
            {
                // all coefficients are 0 -- what about the solution column?
                maxr = r;

                for (int j = n; j < np; j++)
                {
                    for (int i = r; i < m; i++)
                    {
                        int val = getmat(i, j);
                        if (val != 0)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        public void swap(int[] array, int x, int y)
        {
            int tmp = array[x];
            array[x] = array[y];
            array[y] = tmp;
        }

        public void swapRows(int[][] array, int x, int y)
        {
            int[] tmp = array[x];
            array[x] = array[y];
            array[y] = tmp;
        }

        /// <summary>
        /// Moves the pivot to (r, r), then subtracts multiples of row r from every other row, above
        /// and below, so column r is zero outside row r.
        /// </summary>
        public void doBasicSweep(int pivoti, int pivotj)
        {
            if (r != pivoti)
            {
                swapRows(mat, r, pivoti);
            }
            if (r != pivotj)
            {
                swap(cols, r, pivotj);
            }
            for (int j = 0; j < m; j++)
            {
                if (j != r)
                {
                    int t = getmat(j, r);
                    if (t != 0)
                    {
                        for (int i = r; i < np; i++)
                        {
                            setmat(j, i, getmat(j, i) - getmat(r, i) * t);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns x mod 2 as 0 or 1 even for negatives: for -3, -(-3) % 2 is 1, and 2 - 1 gives 1.
        /// </summary>
        private int modulate(int x)
        {

            if (x >= 0)
            {
                return (x % 2);
            }
            x = -x % 2;
            if (x == 0)
                return 0;
            return (2 - x);

        }

        /// <summary>
        /// Euclid's algorithm by repeated remainders; invert calls it with y = 2 to check that
        /// value is odd.
        /// </summary>
        private int gcd(int x, int y)
        {
            if (y == 0)
            {
                return x;
            }
            if (x == y)
                return x;
            if (x > y)
            {
                x = x % y;
            }

            while (x > 0)
            {
                y = y % x;
                if (y == 0)
                    return x;
                x = x % y;
            }
            return y;
        }

        /// <summary>
        /// Inverse modulo 2 by the extended Euclidean algorithm, 0 when none exists; 0 and 1 return
        /// themselves. Example: value 3 takes quotients 0 then 1 and ends with u1 = 1.
        /// </summary>
        private int invert(int value)
        {
            if (value <= 1)
            {
                return value;
            }
            if (gcd(value,2) != 1)
            {
                return 0;
            }

            int u1 = 1;
            int u2 = 0;
            int u3 = value;
            int v1 = 0;
            int v2 = 1;
            int v3 = 2;

            while (u3 > 1)
            {
                int q = (int)Math.Floor((double)v3 / u3);

                v3 = v3 - u3 * q;
                v1 = v1 - u1 * q;
                v2 = v2 - u2 * q;

                int tmp = u1; u1 = v1; v1 = tmp;
                tmp = u2; u2 = v2; v2 = tmp;
                tmp = u3; u3 = v3; v3 = tmp;
            }

            return u1;
        }


    }
}
