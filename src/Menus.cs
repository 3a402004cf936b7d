/*
 * Names each menu, numbered from 0; NUM_MENUS equals 9, the number of menus above it.
 */
namespace LightsOff
{
    public enum Menus
    {
        MENU_MAIN,
        MENU_OPTIONS,
        MENU_HELP,
        MENU_DIFFICULTYSELECT,
        MENU_POSTGAMESCREEN,
        MENU_POSTTIMEATTACKSCREEN,
        MENU_PAUSE,
        MENU_CONFIRMBACKTOMAIN,
        MENU_CONFIRMEXIT,
        NUM_MENUS
    }
}
