/*
 * Main menu entries numbered 0 to 4; NUM_ITEMS equals 5.
 */
namespace LightsOff
{
    public enum MainMenuItems
    {
        MAINMENU_STANDARD,
        MAINMENU_TIMEATTACK,
        MAINMENU_OPTIONS,
        MAINMENU_HELP,
        MAINMENU_EXIT,
        NUM_ITEMS
    }
}
