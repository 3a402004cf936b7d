// A plain stand-in for the XNA Framework 3.1 (Microsoft.Xna.Framework.GamerServices): the marketplace
// runs an unpaid copy (the trial), no gamer is signed in, and the Guide's dialogs are answered by the
// next input line that Game.Run reads (A chooses, B backs out).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return false; } }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class SignedInGamer : Gamer
    {
        public bool IsSignedInToLive { get { return false; } }
        public GamerPrivileges Privileges { get { return new GamerPrivileges(); } }
    }

    public class SignedInGamerCollection
    {
        public SignedInGamer this[PlayerIndex index] { get { return null; } }
    }

    class GuideDialog : IAsyncResult
    {
        internal string text;
        internal AsyncCallback callback;
        internal bool chosen;

        public object AsyncState { get; set; }
        public WaitHandle AsyncWaitHandle { get { return null; } }
        public bool CompletedSynchronously { get { return false; } }
        public bool IsCompleted { get; set; }
    }

    public static class Guide
    {
        internal static GuideDialog open;

        /// <summary>
        /// True for every start of the program; only a test's own call sets it false.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        public static bool IsVisible { get { return open != null; } }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        static IAsyncResult show(string text, AsyncCallback callback, object state)
        {
            open = new GuideDialog { text = text, callback = callback, AsyncState = state };
            return open;
        }

        /// <summary>
        /// A answers the open dialog with its choice, B backs out of it; any other line is refused.
        /// </summary>
        internal static bool answer(string line)
        {
            if (line != "A" && line != "B")
            {
                Console.WriteLine("The dialog takes A or B");
                return false;
            }

            GuideDialog dialog = open;
            open = null;
            dialog.chosen = (line == "A");
            dialog.IsCompleted = true;
            dialog.callback(dialog);
            return true;
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return show("Storage device selector: A chooses the device, B backs out", callback, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((GuideDialog)result).chosen ? new StorageDevice() : null;
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            return show(title + ": " + text + " A: " + buttons.First() + ", B: back out", callback, state);
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((GuideDialog)result).chosen ? 0 : (int?)null;
        }
    }
}
