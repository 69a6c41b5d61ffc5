/*
 * Stand-in for the XNA Guide (the Xbox system overlay: sign-in, marketplace, messages, keyboard
 * and storage device selector). The game is always a trial here: the marketplace buys nothing,
 * and only test code sets SimulateTrialMode to false. Messages are written to standard output,
 * the keyboard answers with its default text, and the device selector hands back the one local
 * storage device.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        static bool simulateTrialMode = true;

        /// <summary>
        /// No game code sets this: the stand-in never sells the game.
        /// </summary>
        public static bool SimulateTrialMode
        {
            get { return simulateTrialMode; }
            set { simulateTrialMode = value; }
        }

        public static bool IsTrialMode
        {
            get { return simulateTrialMode; }
        }

        /// <summary>
        /// The marketplace offer is always declined: nothing is bought.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace for {0}: nothing bought.", player);
        }

        /// <summary>
        /// Signs local profiles in on the next free player indexes, one for each pane.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four && paneCount > 0; index++)
            {
                if (Gamer.SignedInGamers[index] == null)
                {
                    Gamer.SignedInGamers.Add(new SignedInGamer("Profile" + ((int)index + 1), index));
                    paneCount--;
                }
            }
        }

        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
            Console.WriteLine("Message from {0}:", player);
            Console.WriteLine(text);
        }

        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description,
            string defaultText, AsyncCallback callback, object state)
        {
            return Complete(defaultText, callback, state);
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)((GuideResult)result).Value;
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            return Complete(StorageDevice.Select(), callback, state);
        }

        /// <summary>
        /// The chosen device, or null when no device could be had.
        /// </summary>
        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((GuideResult)result).Value;
        }

        static IAsyncResult Complete(object value, AsyncCallback callback, object state)
        {
            GuideResult result = new GuideResult(value, state);
            if (callback != null)
                callback(result);
            return result;
        }

        sealed class GuideResult : IAsyncResult
        {
            public GuideResult(object value, object state)
            {
                Value = value;
                AsyncState = state;
            }

            public object Value { get; private set; }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
