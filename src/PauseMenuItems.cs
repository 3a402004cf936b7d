/*
 * Pause menu entries numbered 0 to 5, with resume first and quit last; NUM_ITEMS is 6.
 */
namespace LightsOff
{
    public enum PauseMenuItems
    {
        PAUSEMENU_RESUME,
        PAUSEMENU_DIFFICULTY_SELECT,
        PAUSEMENU_LEVELSELECT,
        PAUSEMENU_SOUNDVOLUME,
        PAUSEMENU_MUSICVOLUME,
        PAUSEMENU_QUIT,
        NUM_ITEMS
    }
}
