/*
 * Time attack result choices: play again is 0, back to main is 1, and NUM_ITEMS is 2.
 */
namespace LightsOff
{
    public enum PostTimeAttackScreenMenuItems
    {
        POSTTIMEATTACKSCREENMENU_PLAYAGAIN,
        POSTTIMEATTACKSCREENMENU_BACKTOMAIN,
        NUM_ITEMS
    }
}
