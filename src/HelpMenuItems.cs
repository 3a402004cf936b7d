/*
 * Help menu topics: normal is 0, time attack is 1, and NUM_ITEMS is 2.
 */
namespace LightsOff
{
    public enum HelpMenuItems
    {
        HELPMENU_NORMAL,
        HELPMENU_TIMEATTACK,
        NUM_ITEMS
    }
}
