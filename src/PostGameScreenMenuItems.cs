/*
 * Post-game choices: next level is 0, retry is 1, and NUM_ITEMS is 2.
 */
namespace LightsOff
{
    public enum PostGameScreenMenuItems
    {
        POSTGAMESCREENMENU_NEXTLEVEL,
        POSTGAMESCREENMENU_RETRY,
        NUM_ITEMS
    }
}
