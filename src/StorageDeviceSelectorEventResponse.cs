namespace LightsOff
{
    public enum StorageDeviceSelectorEventResponse
    {
        /// <summary>
        /// None is listed first, so it is the default value of this type.
        /// </summary>
        None,   // don't do anything
        Prompt, // send user to device selector
        Force   // automatically re-select a device
    }
}
