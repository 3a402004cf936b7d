// A plain stand-in for the XNA Framework 3.1 (Microsoft.Xna.Framework), which no registry serves.
// Run reads standard input a line at a time as player One's pad and prints each screen as text.
// Only the members that LightsOff calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.X + b.X, a.Y + b.Y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.X - b.X, a.Y - b.Y);
        }
    }

    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }

    public class GameTime
    {
        public TimeSpan TotalRealTime { get; internal set; }
    }

    public class GameComponent
    {
        public GameComponent(Game game)
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    public class GameComponentCollection : Collection<GameComponent>
    {
    }

    public class GraphicsDeviceManager
    {
        internal readonly GraphicsDevice device = new GraphicsDevice();

        public int PreferredBackBufferWidth { get; set; } = 800;
        public int PreferredBackBufferHeight { get; set; } = 600;

        public GraphicsDeviceManager(Game game)
        {
            game.graphics = this;
            ApplyChanges();
        }

        public void ApplyChanges()
        {
            device.Viewport = new Viewport(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }

    public class Game : IDisposable
    {
        /// <summary>
        /// The cues and songs started or stopped since the last screen was printed.
        /// </summary>
        internal static readonly List<string> sounds = new List<string>();

        internal GraphicsDeviceManager graphics;
        readonly GameTime time = new GameTime();
        bool exiting;

        public GameComponentCollection Components { get; } = new GameComponentCollection();
        public ContentManager Content { get; } = new ContentManager();
        public GraphicsDevice GraphicsDevice { get { return graphics.device; } }

        protected virtual void Initialize()
        {
            foreach (GameComponent component in Components)
            {
                component.Initialize();
            }

            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent component in Components)
            {
                component.Update(gameTime);
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        public void Exit()
        {
            exiting = true;
        }

        public void Dispose()
        {
            UnloadContent();
        }

        /// <summary>
        /// A line of Buttons names holds them down on player One's pad for one frame and releases
        /// them for the next; "wait N" lets N seconds pass, then runs a frame; while a Guide dialog
        /// is open the line answers it. The screen is printed after each line.
        /// </summary>
        public void Run()
        {
            Initialize();
            frame();
            printScreen();

            string line;
            while (!exiting && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                double seconds;

                if (Guide.IsVisible)
                {
                    if (Guide.answer(line.Trim()))
                    {
                        frame();
                    }
                }
                else if (words.Length == 2 && words[0] == "wait" && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    time.TotalRealTime += TimeSpan.FromSeconds(seconds);
                    frame();
                }
                else
                {
                    foreach (string word in words)
                    {
                        Buttons button;
                        if (Enum.TryParse(word, true, out button) && Enum.IsDefined(button))
                        {
                            GamePad.held.Add(button);
                        }
                        else
                        {
                            Console.WriteLine("Unknown button: " + word);
                        }
                    }

                    frame();
                    GamePad.held.Clear();
                    frame();
                }

                if (!exiting)
                {
                    printScreen();
                }
            }
        }

        void frame()
        {
            if (exiting)
            {
                return;
            }

            Update(time);

            if (!exiting)
            {
                GraphicsDevice.sprites.Clear();
                Draw(time);
            }
        }

        /// <summary>
        /// What the last frame drew, top to bottom, then left to right, one line for each height;
        /// then an open Guide dialog and the sounds; then a rule that ends the screen.
        /// </summary>
        void printScreen()
        {
            foreach (var row in GraphicsDevice.sprites.OrderBy(s => s.position.Y).ThenBy(s => s.position.X).GroupBy(s => s.position.Y))
            {
                Console.WriteLine(string.Join("  ", row.Select(s => s.text)));
            }

            if (Guide.IsVisible)
            {
                Console.WriteLine(Guide.open.text);
            }

            foreach (string sound in sounds)
            {
                Console.WriteLine(sound);
            }

            sounds.Clear();
            Console.WriteLine(new string('-', 40));
        }
    }
}
