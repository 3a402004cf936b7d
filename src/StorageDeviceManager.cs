using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace LightsOff
{
    /// <summary>
    /// Shows the storage device selector for PlayerToPrompt once asked and once the Guide is not
    /// visible. When the selector is backed out of or the device is disconnected, the event's
    /// handlers choose what comes next: nothing, the selector again, or a message box asking
    /// whether to choose a device.
    /// </summary>
    public class StorageDeviceManager : GameComponent
    {
        public StorageDevice Device;
        public PlayerIndex PlayerToPrompt;

        public event EventHandler DeviceSelected;
        public event EventHandler<StorageDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<StorageDeviceEventArgs> DeviceDisconnected;
        public event EventHandler<StorageDevicePromptEventArgs> DevicePromptClosed;

        bool showSelector;
        bool showPrompt;

        public StorageDeviceManager(Game game)
            : base(game)
        {
        }

        public void PromptForDevice()
        {
            showSelector = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (Device != null && !Device.IsConnected)
            {
                Device = null;
                respond(DeviceDisconnected);
            }

            if (!Guide.IsVisible)
            {
                if (showSelector)
                {
                    showSelector = false;
                    Guide.BeginShowStorageDeviceSelector(PlayerToPrompt, selectorClosed, null);
                }
                else if (showPrompt)
                {
                    showPrompt = false;
                    Guide.BeginShowMessageBox(PlayerToPrompt, "No storage device", "Choose a storage device to save your progress?", new string[] { "Yes", "No" }, 0, MessageBoxIcon.None, promptClosed, null);
                }
            }

            base.Update(gameTime);
        }

        private void selectorClosed(IAsyncResult result)
        {
            Device = Guide.EndShowStorageDeviceSelector(result);

            if (Device == null)
            {
                respond(DeviceSelectorCanceled);
            }
            else if (DeviceSelected != null)
            {
                DeviceSelected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the event with Prompt as its response, then acts on the response the handlers leave.
        /// </summary>
        private void respond(EventHandler<StorageDeviceEventArgs> handler)
        {
            StorageDeviceEventArgs args = new StorageDeviceEventArgs();
            args.EventResponse = StorageDeviceSelectorEventResponse.Prompt;

            if (handler != null)
            {
                handler(this, args);
            }

            showSelector = (args.EventResponse == StorageDeviceSelectorEventResponse.Force);
            showPrompt = (args.EventResponse == StorageDeviceSelectorEventResponse.Prompt);
        }

        private void promptClosed(IAsyncResult result)
        {
            StorageDevicePromptEventArgs args = new StorageDevicePromptEventArgs();
            args.PromptForDevice = (Guide.EndShowMessageBox(result) == 0);
            showSelector = args.PromptForDevice;

            if (DevicePromptClosed != null)
            {
                DevicePromptClosed(this, args);
            }
        }
    }
}
