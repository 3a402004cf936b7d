/*
 * Splash screens, with one entry at 0, so NUM_SPLASHSCREENS equals 1.
 */
namespace LightsOff
{
    public enum SplashScreens
    {
        SPLASHSCREEN_SQUID,
        NUM_SPLASHSCREENS
    }
}
