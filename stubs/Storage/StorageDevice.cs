// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Storage): not XNA itself; holds only what this game calls.
using System;
using System.IO;
using System.Reflection;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// The one storage device. The removestorage input command disconnects every device handed out so far
    /// and raises DeviceChanged; choosing storage again gives a connected one.
    /// </summary>
    public sealed class StorageDevice
    {
        static int currentDevice;
        readonly int id;

        StorageDevice(int id) { this.id = id; }

        public bool IsConnected { get { return id == currentDevice; } }

        public static event EventHandler<EventArgs> DeviceChanged;

        /// <summary>Folder: My Documents/SavedGames/&lt;entry assembly name&gt;/&lt;titleName&gt;, created when missing.</summary>
        public StorageContainer OpenContainer(string titleName)
        {
            Assembly entry = Assembly.GetEntryAssembly();
            string program = entry != null ? entry.GetName().Name : "Game";
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify), "SavedGames", program, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }

        internal static StorageDevice Select() { return new StorageDevice(currentDevice); }

        internal static void RemoveDevice()
        {
            currentDevice++;
            EventHandler<EventArgs> handler = DeviceChanged;
            if (handler != null)
                handler(null, EventArgs.Empty);
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        internal StorageContainer(string path) { Path = path; }

        public string Path { get; private set; }

        public void Dispose() { }
    }
}
