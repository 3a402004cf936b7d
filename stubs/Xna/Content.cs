// A plain stand-in for the XNA Framework 3.1 (Microsoft.Xna.Framework.Content): an asset is a file
// of its name and any extension under RootDirectory, in the program's folder.
using System;
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }
    }

    public class ContentManager
    {
        public string RootDirectory { get; set; } = "";

        internal ContentManager()
        {
        }

        /// <summary>
        /// A path relative to the program's folder, with \ separating folders as on the Xbox.
        /// </summary>
        internal static string programPath(string path)
        {
            return Path.Combine(AppContext.BaseDirectory, path.Replace('\\', Path.DirectorySeparatorChar));
        }

        public T Load<T>(string assetName)
        {
            string path = programPath(Path.Combine(RootDirectory, assetName));
            string folder = Path.GetDirectoryName(path);
            string name = Path.GetFileName(path);
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, name + ".*") : new string[0];

            if (files.Length == 0)
            {
                throw new ContentLoadException("File not found: " + assetName);
            }

            if (typeof(T) == typeof(Texture2D))
            {
                return (T)(object)new Texture2D(name, files[0]);
            }

            if (typeof(T) == typeof(SpriteFont))
            {
                return (T)(object)new SpriteFont();
            }

            return (T)(object)new Song(name);
        }
    }
}
