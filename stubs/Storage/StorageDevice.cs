/*
 * Small working replacement for the XNA storage device and container (Microsoft.Xna.Framework.
 * Storage). The one device is the folder SavedGames under the user's local application data; a
 * container is a real folder in it, named after the title, where the game writes its files.
 */
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        readonly string root;

        StorageDevice(string root)
        {
            this.root = root;
        }

        /// <summary>
        /// The device stays connected while its folder is there.
        /// </summary>
        public bool IsConnected
        {
            get { return Directory.Exists(root); }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Directory.CreateDirectory(Path.Combine(root, titleName)).FullName);
        }

        /// <summary>
        /// The local device, or null when its folder can't be made.
        /// </summary>
        internal static StorageDevice Select()
        {
            string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.DoNotVerify), "SavedGames");
            try
            {
                Directory.CreateDirectory(root);
            }
            catch (IOException)
            {
                return null;
            }
            return new StorageDevice(root);
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
