/*
 * Every screen or mode the game can be in, numbered upward from 0.
 */
namespace LightsOff
{
    public enum GameState
    {
        GAMESTATE_SPLASH,
        GAMESTATE_MAINMENU,
        GAMESTATE_OPTIONS,
        GAMESTATE_HELP,
        GAMESTATE_CREDITS,
        GAMESTATE_HELPNORMAL,
        GAMESTATE_HELPTIMEATTACK,
        GAMESTATE_DIFFICULTYSELECT,
        GAMESTATE_LEVELSELECT,
        GAMESTATE_POSTGAMESCREEN,
        GAMESTATE_POSTTIMEATTACKSCREEN,
        GAMESTATE_STANDARDGAME,
        GAMESTATE_TIMEATTACKGAME,
        GAMESTATE_PAUSED,
        GAMESTATE_CONFIRMBACKTOMAIN,
        GAMESTATE_CONFIRMEXIT,
        GAMESTATE_UPSELL,
        /// <summary>
        /// Members count up from zero, so NUM_STATES is 17, the number of states above it.
        /// </summary>
        NUM_STATES
    }
}
