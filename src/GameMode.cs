/*
 * Two play modes: standard is 0 and time attack is 1.
 */
namespace LightsOff
{
    public enum GameMode
    {
        GAMEMODE_STANDARD,
        GAMEMODE_TIMEATTACK
    }
}
