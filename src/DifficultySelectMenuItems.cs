/*
 * Difficulty menu choices numbered 0 to 2; NUM_ITEMS equals 3, their count.
 */
namespace LightsOff
{
    public enum DifficultySelectMenuItems
    {
        DIFFICULTYSELECTMENU_EASY,
        DIFFICULTYSELECTMENU_NORMAL,
        DIFFICULTYSELECTMENU_HARD,
        NUM_ITEMS
    }
}
