namespace LightsOff
{
    public class Menu
    {
        public MenuItem[] items;
        /// <summary>
        /// The highlighted item, which the game steps up and down and wraps.
        /// </summary>
        public int curMenuItem;
    }
}
