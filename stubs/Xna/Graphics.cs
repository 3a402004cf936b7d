// A plain stand-in for the XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): nothing is
// rendered; each frame's texts and textures are kept for Game.Run to print as the screen.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode
    {
        AlphaBlend
    }

    public enum SpriteEffects
    {
        None
    }

    public struct Color
    {
        readonly string name;

        Color(string name)
        {
            this.name = name;
        }

        public static Color White { get { return new Color("White"); } }
        public static Color Black { get { return new Color("Black"); } }
        public static Color Red { get { return new Color("Red"); } }
        public static Color DarkGreen { get { return new Color("DarkGreen"); } }
        public static Color DimGray { get { return new Color("DimGray"); } }

        public override string ToString()
        {
            return name;
        }
    }

    public struct Viewport
    {
        public Rectangle TitleSafeArea { get; }

        internal Viewport(int width, int height)
        {
            TitleSafeArea = new Rectangle(0, 0, width, height);
        }
    }

    public class GraphicsDevice
    {
        internal readonly List<(Vector2 position, string text)> sprites = new List<(Vector2 position, string text)>();

        public Viewport Viewport { get; internal set; }

        /// <summary>
        /// Draws nothing here, unlike XNA, which fills the render target with the colour.
        /// </summary>
        public void Clear(Color color)
        {
        }
    }

    public class Texture2D
    {
        internal readonly string name;

        public int Width { get; }
        public int Height { get; }

        /// <summary>
        /// Width and height are read from the PNG's header.
        /// </summary>
        internal Texture2D(string name, string file)
        {
            byte[] png = File.ReadAllBytes(file);
            this.name = name;
            Width = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16));
            Height = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20));
        }
    }

    /// <summary>
    /// Every character takes a fixed cell 10 pixels wide and a line 24 pixels high.
    /// </summary>
    public class SpriteFont
    {
        public int LineSpacing { get { return 24; } }

        public Vector2 MeasureString(string text)
        {
            return new Vector2(10 * text.Length, LineSpacing);
        }
    }

    public class SpriteBatch
    {
        readonly GraphicsDevice device;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        /// <summary>
        /// Begin and End do nothing here, so Draw calls outside them are not refused, unlike XNA,
        /// which throws.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode)
        {
        }

        public void End()
        {
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            device.sprites.Add((position, color.ToString() == "White" ? text : text + " {" + color + "}"));
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            device.sprites.Add((position, "[" + texture.name + "]"));
        }

        /// <summary>
        /// Rotation, origin, scale, source rectangle and effects are ignored here, unlike XNA,
        /// which applies them.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Draw(texture, position, color);
        }
    }
}
