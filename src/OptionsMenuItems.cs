/*
 * Options menu entries for sound and music volume; NUM_ITEMS is 2.
 */
namespace LightsOff
{
    public enum OptionsMenuItems
    {
        OPTIONSMENU_SOUNDVOLUME,
        OPTIONSMENU_MUSICVOLUME,
        NUM_ITEMS
    }
}
