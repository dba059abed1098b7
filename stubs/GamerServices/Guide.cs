// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.GamerServices): not XNA itself; holds only what this game calls.
using System;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The system guide. It is never visible; showing the marketplace or sign-in only prints a line. The title
    /// counts as unpaid (trial) unless a test calls SetPurchasedForTest(true).
    /// </summary>
    public static class Guide
    {
        static bool purchased;

        public static bool IsVisible { get { return false; } }
        public static bool SimulateTrialMode { get; set; }
        public static bool IsTrialMode { get { return SimulateTrialMode || !purchased; } }

        /// <summary>Stand-in only (not in XNA): marks the title as bought or not; nothing in the game calls it.</summary>
        public static void SetPurchasedForTest(bool purchased)
        {
            Guide.purchased = purchased;
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("guide: marketplace for " + player);
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Console.WriteLine("guide: sign-in with " + paneCount + " pane(s)" + (onlineOnly ? ", online profiles only" : ""));
        }

        /// <summary>Completes at once with the one storage device, calling the callback.</summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            StorageSelectorResult result = new StorageSelectorResult(StorageDevice.Select(), state);
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((StorageSelectorResult)result).Device;
        }

        sealed class StorageSelectorResult : IAsyncResult
        {
            public StorageSelectorResult(StorageDevice device, object state)
            {
                Device = device;
                AsyncState = state;
            }

            public StorageDevice Device { get; private set; }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public class GuideAlreadyVisibleException : Exception
    {
        public GuideAlreadyVisibleException() { }
    }
}
