using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LightsOff.Tests
{
    /// <summary>
    /// Runs the game as the program does: lines typed on standard input, the printed screens read
    /// back, the first screen before any line, then one after each line.
    /// </summary>
    static class Play
    {
        static readonly string rule = new string('-', 40) + Environment.NewLine;

        class Typist : TextReader
        {
            public StringWriter printed = new StringWriter();
            public Func<string, string> next;

            public override string ReadLine()
            {
                return next(screens(printed).Last());
            }
        }

        static List<string> screens(StringWriter printed)
        {
            return printed.ToString().Split(rule).SkipLast(1).ToList();
        }

        /// <summary>
        /// next is given the last screen and answers the next line, or null to end the input.
        /// </summary>
        public static List<string> run(Func<string, string> next)
        {
            Typist typist = new Typist { next = next };
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            Console.SetIn(typist);
            Console.SetOut(typist.printed);

            try
            {
                using (Game1 game = new Game1())
                {
                    game.Run();
                }
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
            }

            return screens(typist.printed);
        }

        public static List<string> run(params string[] lines)
        {
            Queue<string> queue = new Queue<string>(lines);
            return run(screen => queue.Count > 0 ? queue.Dequeue() : null);
        }

        /// <summary>
        /// Types the start lines, then solves each board on the screen through the pad until a
        /// screen shows the given text, then types the after lines.
        /// </summary>
        public static List<string> solveUntil(string[] start, string until, params string[] after)
        {
            Queue<string> lines = new Queue<string>(start);
            bool done = false;

            return run(screen =>
            {
                if (lines.Count == 0 && !done)
                {
                    done = screen.Contains(until);
                    lines = done ? new Queue<string>(after) : solve(screen);
                }
                return lines.Count > 0 ? lines.Dequeue() : null;
            });
        }

        /// <summary>
        /// The board on a screen, [x, y] as the game holds it, and where the cursor is.
        /// </summary>
        public static bool[,] board(string screen, out int cursorX, out int cursorY)
        {
            string[] rows = screen.Split(Environment.NewLine).Where(line => Regex.IsMatch(line, @"\[lights(on|off)\]")).ToArray();
            bool[,] lights = new bool[rows.Length, rows.Length];
            cursorX = cursorY = -1;

            for (int y = 0; y < rows.Length; y++)
            {
                int x = -1;

                foreach (Match cell in Regex.Matches(rows[y], @"\[(lightson|lightsoff|selector)\]"))
                {
                    if (cell.Value == "[selector]")
                    {
                        cursorX = x;
                        cursorY = y;
                    }
                    else
                    {
                        x++;
                        lights[x, y] = (cell.Value == "[lightson]");
                    }
                }
            }

            return lights;
        }

        public static bool[,] board(string screen)
        {
            int cursorX, cursorY;
            return board(screen, out cursorX, out cursorY);
        }

        /// <summary>
        /// The lines that press the Solver's solution of the board on the screen, from the cursor.
        /// </summary>
        public static Queue<string> solve(string screen)
        {
            int cursorX, cursorY;
            bool[,] lights = board(screen, out cursorX, out cursorY);
            int size = lights.GetLength(0);
            Solver solver = new Solver(lights);
            Queue<string> lines = new Queue<string>();
            Assert.True(solver.solve());

            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    if (solver.solution[x, y])
                    {
                        for (int i = 0; i < (x - cursorX + size) % size; i++)
                        {
                            lines.Enqueue("DPadRight");
                        }

                        for (int i = 0; i < (y - cursorY + size) % size; i++)
                        {
                            lines.Enqueue("DPadDown");
                        }

                        lines.Enqueue("A");
                        cursorX = x;
                        cursorY = y;
                    }
                }
            }

            return lines;
        }

        /// <summary>
        /// The number that follows a label on the screen, such as "Moves: ".
        /// </summary>
        public static int number(string screen, string label)
        {
            return int.Parse(Regex.Match(screen, Regex.Escape(label) + @"(\d+)").Groups[1].Value);
        }
    }
}
