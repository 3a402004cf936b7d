/*
 * Exit confirmation choices: yes is 0, no is 1, and NUM_ITEMS is 2.
 */
namespace LightsOff
{
    public enum ConfirmExitMenuItems
    {
        CONFIRMEXITMENU_YES,
        CONFIRMEXITMENU_NO,
        NUM_ITEMS
    }
}
