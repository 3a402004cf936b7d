// A plain stand-in for the XNA Framework 3.1 (Microsoft.Xna.Framework.Storage): the storage device
// is a folder, and each container a folder in it.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        /// <summary>
        /// The folder that stands for the device, under the user's home; a test may point it elsewhere.
        /// </summary>
        public static string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "XnaStorage");

        readonly string folder;

        internal StorageDevice()
        {
            folder = Folder;
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// True while the device's folder exists.
        /// </summary>
        public bool IsConnected { get { return Directory.Exists(folder); } }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Path.Combine(folder, titleName));
        }
    }

    public class StorageContainer : IDisposable
    {
        public string Path { get; }

        internal StorageContainer(string path)
        {
            Path = path;
            Directory.CreateDirectory(path);
        }

        public void Dispose()
        {
        }
    }
}
