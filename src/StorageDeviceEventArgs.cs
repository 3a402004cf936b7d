using System;

namespace LightsOff
{
    public class StorageDeviceEventArgs : EventArgs
    {
        /// <summary>
        /// Set to Prompt before the event is raised; a handler may change it.
        /// </summary>
        public StorageDeviceSelectorEventResponse EventResponse;
    }
}
