using System;

namespace LightsOff
{
    public class StorageDevicePromptEventArgs : EventArgs
    {
        /// <summary>
        /// True if the player chose to pick a storage device, and the selector comes again.
        /// </summary>
        public bool PromptForDevice;
    }
}
