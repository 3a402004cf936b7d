/*
 * Yes and no choices, numbered 0 and 1; NUM_ITEMS counts them as 2.
 */
namespace LightsOff
{
    public enum ConfirmBackToMainMenuItems
    {
        CONFIRMBACKTOMAINMENU_YES,
        CONFIRMBACKTOMAINMENU_NO,
        NUM_ITEMS
    }
}
