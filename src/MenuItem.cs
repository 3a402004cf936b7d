/*
 * Holds the text of one menu entry, given when the entry is made.
 */
namespace LightsOff
{
    public class MenuItem
    {
        public string text;

        public MenuItem(string text)
        {
            this.text = text;
        }
    }
}
