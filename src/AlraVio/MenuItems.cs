/*
 * Menu item subclasses that each carry one typed value, so a click handler can read the chosen
 * mode or view straight from the item.
 */
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;

namespace AlraVio
{
    public class ScreenModeMenuItem : MenuItem
    {
        public ScreenMode ScreenMode { get; set; }
    }

    public class ToolBoxVisionMenuItem : MenuItem
    {
        public ToolTrayView ToolTrayView { get; set; }
    }

    public class DisplayModeMenuItem : RibbonMenuItem
    {
        public DisplayMode DisplayMode { get; set; }
    }

    public class DateTimeMenuItem : RibbonMenuItem
    {
        public DisplaySubMode DisplaySubMode { get; set; }
    }
}
